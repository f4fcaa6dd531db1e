/*
 * Panel offering the shop or a rewarded video, opened by a ShowShopPanel message. Awake hides it
 * and, one frame later, shows the shop button only if the pay state allows. A video click shows
 * either a notice or a reward ad that adds one key. Confirm, shop and video clicks each play the
 * close animation, then hide the panel and run closeAction.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using System;
using System.Linq;
using FensaRex;


[RequireComponent(typeof(PanelAnimationController))]
public class ShopVideoChoosePanel : MonoBehaviour
{
    private PanelAnimationController ac;
    [SerializeField] Button ComfirmButton;
    [SerializeField] Button shopButton;
    [SerializeField] Button videoButton;

    private Action closeAction;

    void Awake()
    {


        ac = GetComponent<PanelAnimationController>();
        gameObject.SetActive(false);

        // This first pay-state read is overwritten one frame later; only the delayed read decides
        // the shop button.
        bool isPayCough = FensaRexController.GetPayState();
        Observable.TimerFrame(1).Subscribe(l =>
        {
            isPayCough = FensaRexController.GetPayState();
            if (isPayCough)
            {
                //内购
                shopButton.gameObject.SetActive(true);
                // This click handler is added only when paying is enabled, and it publishes
                // OnEnterShop for each click.
                shopButton.OnClickAsObservable().Subscribe(_ => InGameEventsHandler.OnEnterShop.OnNext(Unit.Default));
            }
            else
            {
                //看广告
                shopButton.gameObject.SetActive(false);

            }
        }).AddTo(this);
        videoButton.OnClickAsObservable().Subscribe(_ => {
            // A notice appears if the incentive ad switch is off or ads are not included;
            // otherwise a reward ad is shown only when one is available for the freekey event.
            if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
            {
                MessageBroker.Default.Publish<ShowNoticeMessage>(new ShowNoticeMessage { Message = "暂未开放～" });
            }
            else
            {
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.freekey))
                {
                    // The callback that adds one key is registered before the ad is shown.
                    LorroFenEventMgr.InvokeAdRewardEvent(() => {
                        GameManager.ChangeKeyCount("激励视频", 1);
                    });
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.freekey);
                }
                else
                {
                    MessageBroker.Default.Publish<ShowNoticeMessage>(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
                }
            }
        }
        ).AddTo(this);

        // Each opening takes one click of each button until it closes, so every button closes the
        // panel at most once per opening and no click is kept for the next.
        gameObject.OnEnableAsObservable().SelectMany(ComfirmButton.OnClickAsObservable().Take(1).TakeUntilDisable(this))
        .Subscribe(_ =>
        {
            ac.OnClose.OnNext(() =>
            {
                gameObject.SetActive(false);
                closeAction?.Invoke();
            });
        })
        .AddTo(this);

        //商店按钮动画
        gameObject.OnEnableAsObservable().SelectMany(shopButton.OnClickAsObservable().Take(1).TakeUntilDisable(this))
        .Subscribe(_ =>
        {
            ac.OnClose.OnNext(() =>
            {
                gameObject.SetActive(false);
                closeAction?.Invoke();
            });
        })
        .AddTo(this);

        //视频按钮动画
        gameObject.OnEnableAsObservable().SelectMany(videoButton.OnClickAsObservable().Take(1).TakeUntilDisable(this))
        .Subscribe(_ =>
        {
            ac.OnClose.OnNext(() =>
            {
                gameObject.SetActive(false);
                closeAction?.Invoke();
            });
        })
        .AddTo(this);

        // The message carries no data; receiving it only shows the panel.
        MessageBroker.Default.Receive<ShowShopPanel>()
            .Subscribe(msg =>
            {
                gameObject.SetActive(true);
            })
            .AddTo(this);
    }
}
