/*
 * Shows a rating panel when a ShowEvaluatePanelMsg arrives. The rate button raises a go-to-market
 * event whose callback adds one key, then opens the market. The close button takes at most one
 * click per second, runs the stored callback, then hides the panel after the close animation.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using FensaRex;

public class InGameEvaluatePanel : MonoBehaviour
{
    public Button CloseButton;
    public Button GoEvaluete;
    public string uri;
    public Action OnClose;


    void Awake()
    {
        gameObject.SetActive(false);
        var ac = GetComponent<PanelAnimationController>();

        MessageBroker.Default.Receive<ShowEvaluatePanelMsg>()
        .Subscribe(msg =>
        {
            gameObject.SetActive(true);
            // Each message replaces the callback, so only the latest sender is notified on close.
            OnClose = msg.OnClose;
        })
        .AddTo(this);

        GoEvaluete.OnClickAsObservable()
        .Subscribe(_ =>
        {
            LorroFenEventMgr.InvokeGoToMarketEvent(() =>
            {
                GameManager.ChangeKeyCount("去评价", 1);
            });
            FensaRexController.GotoMarket();
        })
        .AddTo(this);


        CloseButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            OnClose?.Invoke();                           
            ac.OnClose.OnNext(() =>
            {
                gameObject.SetActive(false);
            });
        });
    }
}


public class ShowEvaluatePanelMsg
{
    public Action OnClose;
}
