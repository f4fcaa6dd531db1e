/*
 * On completion, bStop disables transTarget's BoxCollider2D and sets bStopDrag on either drag
 * trigger, while false re-enables them; components that are absent are skipped.
 */
using UnityEngine;

public class StopDragAction : NodeCompleteAction
{
    public bool bStop;
    public Transform transTarget;

    public override void OnComplete()
    {
        var bc = transTarget.GetComponent<BoxCollider2D>();
        var udt = transTarget.GetComponent<UIDragTrigger>();
        var udtl = transTarget.GetComponent<UIDragTriggerLocal>();
        if (bc != null)
            bc.enabled = bStop ? false : true;
        if (udt != null)
            udt.bStopDrag = bStop ? true : false;
        if (udtl != null)
            udtl.bStopDrag = bStop ? true : false;

        FinishActing = true;
    }
}
