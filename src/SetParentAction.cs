/*
 * Reparents target under parent on completion, then reports the action finished.
 */
using UnityEngine;

public class SetParentAction : NodeCompleteAction
{
    public Transform target;
    public Transform parent;

    public override void OnComplete()
    {
        target.SetParent(parent);
        FinishActing = true;
    }
}
