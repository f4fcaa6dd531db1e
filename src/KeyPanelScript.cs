/*
 * Runs the key panel. A ShowGetKeyPanelMsg opens the choice view with its base count, which can be
 * claimed plainly or doubled after a reward ad. Any positive value from
 * GameManager.OnKeyCountChange switches to the success view, which shows that value and plays a
 * sound.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using FensaRex;
using Random = UnityEngine.Random;

public class KeyPanelScript : MonoBehaviour
{
    public Text KeyCountText;
    public Button btnNormalGet;
    public Button btnDoubleGet;
    public GameObject goGetKeyPanel;
    public GameObject goGetKeySuccessPanel;

    /// <summary>
    /// Base reward from the last ShowGetKeyPanelMsg; both claim buttons read it at click time.
    /// </summary>
    private int BaseKeyCount;

    private void Awake()
    {
        gameObject.SetActive(false);

        GameManager.OnKeyCountChange
            .Where(n => n>0)
            .Subscribe(n =>
            {
                GetKey(n);
            })
            .AddTo(this);

        MessageBroker.Default.Receive<ShowGetKeyPanelMsg>()
            .Subscribe(msg =>
            {
                BaseKeyCount = msg.BaseKeyCount;

                gameObject.SetActive(true);
                goGetKeyPanel.SetActive(true);
                goGetKeySuccessPanel.SetActive(false);
            })
            .AddTo(this);

        btnNormalGet
            .OnClickAsObservable()
            .Subscribe(_ => {
            // The keys are granted only as the callback passed to OnClose, after the choice view's
            // close animation.
            goGetKeyPanel.GetComponent<PanelAnimationController>().OnClose.OnNext(() => GameManager.ChangeKeyCount("特殊关卡", BaseKeyCount));
            })
            .AddTo(this);

        btnDoubleGet
            .OnClickAsObservable()
            .Subscribe(_ => {
                // When incentive ads are off or not included, the double option only shows a
                // notice.
                if (!FensaRexController.GetIncentiveAd()||!VellenixAdSdkController.IsIncludeAd)
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage()
                    {
                        Message = "暂未开放～"
                    });
                    return;
                }
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.two))
                {
                    LorroFenEventMgr.InvokeAdRewardEvent(() =>
                    {
                        // Doubling happens inside the reward callback, again after the close
                        // animation; for example, a base of 3 grants 6.
                        goGetKeyPanel.GetComponent<PanelAnimationController>().OnClose.OnNext(() => GameManager.ChangeKeyCount("", BaseKeyCount * 2));

                    });
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.two);
                }
                else
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage()
                    {
                        Message = "暂无广告，请稍后重试～"
                    });
                }
            })
            .AddTo(this);
    }

    /// <summary>
    /// nKey is shown as it arrives, and the success view replaces the choice view.
    /// </summary>
    private void GetKey(int nKey)
    {
        SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_GetKey);
        KeyCountText.text = string.Format("X {0}", nKey);
        gameObject.SetActive(true);
        goGetKeyPanel.SetActive(false);
        goGetKeySuccessPanel.SetActive(true);
    }
}

/// <summary>
/// Carries the base number of keys for the get-key panel; the double option grants twice this.
/// </summary>
public class ShowGetKeyPanelMsg
{
    public int BaseKeyCount;
}
