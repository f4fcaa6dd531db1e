/*
 * Increments the shared click counter when its node completes and, if isInvokeEvents is set, fires
 * the counter's events when the new value equals count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class AddClickCountAction : NodeCompleteAction
{
    public bool isInvokeEvents;
    public int count;

    public override void OnComplete()
    {
        ClickCountMgr.ins.count.Value++;
        if (isInvokeEvents)
            ClickCountMgr.ins.ExecuteEvents(count);
        FinishActing = true;
    }
}
