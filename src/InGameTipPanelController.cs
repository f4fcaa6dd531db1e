/*
 * Shows the current level's tip when InGameEventsHandler.OnTipButtonClick fires. With keys
 * available it spends one; otherwise it can show the tip for free after a reward ad, if ads are
 * enabled.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using FensaRex;

public class InGameTipPanelController : MonoBehaviour
{
    public Text TipText;

    private void Awake()
    {
        gameObject.SetActive(false);

        var animation = GetComponent<PanelAnimationController>();

        InGameEventsHandler.OnTipButtonClick
            .Subscribe(_ =>
            {
                // A key-backed tip also reports one key used to analytics.
                if (GameManager.KeyCount > 0)
                {
                    // 显示引导消息
                    ShowTip(true);
                    // 消耗一枚钥匙
                    VellenixAnalyticsSdkController.Use("key", 1, 1);
                }
                else
                {
                    // With no keys and incentive ads off or ads not included, the click does
                    // nothing at all, not even a notice.
                    if (!FensaRexController.GetIncentiveAd()||!VellenixAdSdkController.IsIncludeAd)
                    {
                        return;
                    }
                    if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.free))
                    {
                        // The tip is shown only from the reward callback and passes false, so no
                        // key is taken.
                        LorroFenEventMgr.InvokeAdRewardEvent(() =>
                        {
                            ShowTip(false);
                        });
                        VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.free);
                    }
                    else
                    {
                        MessageBroker.Default.Publish(new ShowNoticeMessage()
                        {
                            Message = "暂无广告，请稍后重试～"
                        });
                    }
                }
            }).AddTo(this);
    }

    /// <summary>
    /// KeyCountChange decides whether one key is taken through GameManager.ChangeKeyCount; the tip
    /// text is always refreshed before the panel is shown.
    /// </summary>
    public void ShowTip(bool KeyCountChange)
    {
        TipText.text = GameManager.CurrentLevelInfo.TipMessage.Text;
        if (KeyCountChange)
        {
            GameManager.ChangeKeyCount("查看提示", -1);
        }
        gameObject.SetActive(true);
    }
}
