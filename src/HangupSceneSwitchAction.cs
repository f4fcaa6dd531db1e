/*
 * Enters or leaves the hang-up scene depending on Enter, reporting completion before switching.
 */
using UnityEngine;

public class HangupSceneSwitchAction : NodeCompleteAction
{
    public bool Enter;
    public override void OnComplete()
    {
        FinishActing = true;
        if (Enter)
        {
            GameManager.EnterHangupScene();
        }
        else
        {
            GameManager.LeaveHangeupScene();
        }
    }
}
