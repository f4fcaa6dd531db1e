/*
 * Opens URL through the platform when the node completes, then marks the action finished.
 */
using UnityEngine;

public class OpenUrlAction:NodeCompleteAction
{
    public string URL;
    
    public override void OnComplete()
    {
        Application.OpenURL(URL);
        FinishActing = true;
    }
}
