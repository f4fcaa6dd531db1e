/*
 * When the node completes, writes tr into text and marks the action finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextAction : NodeCompleteAction
{
    public Text text;
    public string tr;
	public override void OnComplete()
    {
        text.text = tr;
        FinishActing = true;
	}
}
