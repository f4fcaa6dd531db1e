/*
 * Counts node completions on this component and shows them in the Text as current over max. For
 * example, the third completion with maxCount 5 shows "3/5".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class AddCountAction : NodeCompleteAction
{
    public Text text;
    private int currentCount;
    public int maxCount;

    public override void OnComplete()
    {
        currentCount++;
        text.text = currentCount.ToString() + "/" + maxCount.ToString();
        FinishActing = true;
    }

    
}
