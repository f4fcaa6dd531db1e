/*
 * One frame after completion, asks for the evaluation panel and passes OnClose along if the
 * evaluation state query allows it; otherwise OnClose runs right away.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using FensaRex;

public class ShowEvaluatePanelAction : NodeCompleteAction
{
    public UnityEvent OnClose;
    public override void OnComplete()
    {
        Action ActionOnClose = () => OnClose.Invoke();

        bool bhaveShow = FensaRexController.GetEvaState();
        Observable
            .TimerFrame(1)
            .Subscribe(_ =>
            {
                bhaveShow = FensaRexController.GetEvaState();
                if (FensaRexController.GetEvaState())
                    MessageBroker.Default.Publish(new ShowEvaluatePanelMsg() { OnClose = ActionOnClose });
                else
                    OnClose.Invoke();
            });

        // Completion is reported immediately, not after the panel closes.
        FinishActing = true;
    }
}
