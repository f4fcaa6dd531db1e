/*
 * Drives the level-finish screen. It stays hidden until InGameEventsHandler.OnLevelClear fires,
 * then picks one of two button layouts, refreshes head, IQ progress and title from
 * HangupManager_New, and animates the treasure bar. When GameManager.TreasureCounter reaches 8,
 * the treasure panel runs a two-step flow: a first tap starts a 15-second tapping window whose tap
 * count sets the key reward, and a later click closes the panel and grants the keys, behind a
 * reward ad when ads are enabled. Hiding that panel resets the counter to 0, which the next-level
 * buttons wait for.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using FensaRex;

public class InGameLevelFinishUiController : MonoBehaviour
{
    public Button EnterNextLevelButton1;
    public Button EnterNextLevelButton2;
    public Button GetTipButton1;
    public Button GetTipButton2;
    public Button EnterHangupButton;
    public Button RestartButton;
    public Button EnterHangupButtonWithGift;
    public Button SignUpButton;

    public Text ResultText;
    public Text TitileText;

    public Image imgPlayerHead;
    public Image imgIQProgress;
    public Image buttonImage;

    public GameObject txtNext1;
    public GameObject txtNext2;
    public GameObject txtPark1;
    public GameObject txtPark2;

    public GameObject goHasGift;
    public GameObject videoIcon;

    [Space(10f)]
    public Image TreasureProgress;
    [Space(10f)]
    public Image t_p;

    public GameObject TreasurePanel;
    public GameObject t_closed;
    public GameObject t_open;
    public GameObject t_backbtn;
    public GameObject t_hikari;

    public Button TreasureButton;
    public Text TreasureText, t_timer,t_keycount;

    private Vector3 Pos1;
    private Vector3 Pos2;

    private void Awake()
    {
        // Hides the screen at once, but Awake still runs to its end, so every subscription below
        // is made and lives until destruction through AddTo(this); OnLevelClear can then
        // reactivate the object.
        gameObject.SetActive(false);

        goHasGift.SetActive(false);

        // The choice between the 'next' and the 'park' captions is made once, at Awake;
        // CurrentExtraLevel[1] is only read when CurrentExtraLevel is non-null.
        if (GameManager.CurrentExtraLevel != null && GameManager.CurrentExtraLevel[1] == 5)
        {
            txtNext1.SetActive(false);
            txtNext2.SetActive(false);
            txtPark1.SetActive(true);
            txtPark2.SetActive(true);
        }
        else
        {
            txtNext1.SetActive(true);
            txtNext2.SetActive(true);
            txtPark1.SetActive(false);
            txtPark2.SetActive(false);
        }

        // An element unlock swaps the plain hangup button for the gift marker; both hangup buttons
        // are merged further down and lead to the same scene change.
        HangupManager_New.OnElementUnlock.Subscribe(_ => {
            goHasGift.SetActive(true);
            EnterHangupButton.gameObject.SetActive(false);
        }).AddTo(this);

        InGameEventsHandler.OnLevelClear.Subscribe(_ =>
        {
            SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Success);

            // Levels 1 and 2 always get the second layout; from level 3 on, each finish has about
            // an even chance of either. Each layout pairs one next-level button with one tip
            // button.
            if (GameManager.CurrentLevel > 2 && UnityEngine.Random.value > 0.5f)
            {
                EnterNextLevelButton1.gameObject.SetActive(true);
                EnterNextLevelButton2.gameObject.SetActive(false);
                GetTipButton1.gameObject.SetActive(true);
                GetTipButton2.gameObject.SetActive(false);
            }
            else
            {
                EnterNextLevelButton1.gameObject.SetActive(false);
                EnterNextLevelButton2.gameObject.SetActive(true);
                GetTipButton1.gameObject.SetActive(false);
                GetTipButton2.gameObject.SetActive(true);
            }

            // The native ad is placed in MainSceneController's FeedRect while the banner is
            // hidden; each button handler further down, and OnDestroy, hides the native ad again.
            VellenixAdSdkController.ShowNativeAd(VellenixAdSdkController.AdEvent.success, MainSceneController.Instance.FeedRect);
            VellenixAdSdkController.HideBannerAd();

            gameObject.SetActive(true);

            imgPlayerHead.sprite = HangupManager_New.CurPlayerHeadSprite;
            imgPlayerHead.SetNativeSize();
            imgIQProgress.fillAmount = HangupManager_New.PercentIQToLevelUp;
            TitileText.text = HangupManager_New.CurTitile;

            // Waits one frame after the screen is shown before setting up the bar animation.
            Observable.TimerFrame(1)
            .Subscribe(__ =>
            {
                // The bar starts one step back and, after a 1 s delay, fills to the current
                // counter over 0.3 s, both values clamped to 0..8 and divided by 8. A counter of 3
                // goes from 2/8 = 0.25 to 3/8 = 0.375; a counter of 8 goes from 0.875 to 1.
                TreasureProgress.fillAmount = Mathf.Clamp(GameManager.TreasureCounter - 1, 0, 8) / 8f;
                TreasureProgress.DOFillAmount(Mathf.Clamp(GameManager.TreasureCounter, 0, 8) / 8f, 0.3f)
                .SetDelay(1f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // The treasure panel opens only when the counter is 8 or more and the level-up
                    // notice panel is not active.
                    if (GameManager.TreasureCounter >= 8&&!LevelUpNoticePanel.active)
                    {
                        TreasurePanel.SetActive(true);

                        // 当结算面板关闭时
                        TreasurePanel
                        .OnDisableAsObservable()
                        .Take(1)
                        .Subscribe(_1 =>
                        {
                            // Resetting on the first disable of the panel ends the state that
                            // blocks the next-level buttons.
                            GameManager.TreasureCounter = 0;
                        })
                        .AddTo(this);

                        // 当领取奖励时
                        TreasureButton
                        .OnPointerClickAsObservable()
                        .Take(1)
                        .Subscribe(_1 =>
                        {
                            // 开启计时器
                            float max = 200;
                            t_backbtn.SetActive(false);
                            t_timer.gameObject.SetActive(true);
                            // timeCounter feeds the on-screen countdown. counter is the tap tally
                            // starting at 1, so the first tap gives 2/200. keyCounter is the
                            // reward, which stays 1 unless the thresholds below raise it.
                            int timeCounter = 15;
                            int counter = 1;
                            int keyCounter = 1;

                            // Concat runs the tapping window first and starts the 1 s timer only
                            // after that window completes, so the closing click is armed no
                            // earlier than one second after the tapping ends.
                            Observable.Concat(
                                TreasureButton
                                .OnPointerClickAsObservable()
                                .Take(System.TimeSpan.FromSeconds(15))
                                .Do(_2 => {
                                    // Each pointer click within 15 seconds of subscribing adds one
                                    // to counter, moving t_p toward full at a counter of 200.
                                    t_p.fillAmount = (++counter) / max;
                                })
                                .DoOnCompleted(() => {
                                    SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_LevelUp);
                                    TreasureText.text = "免费领取";
                                    videoIcon.SetActive(true);
                                    t_open.SetActive(true);
                                    t_timer.gameObject.SetActive(false);
                                    t_closed.SetActive(false);
                                    t_hikari.SetActive(false);
                                    // Thresholds on counter/200: above 0.88 needs a counter of 177
                                    // or more for 4 keys, above 0.71 needs 143 for 3, and above
                                    // 0.45 needs 91 for 2. For example, 100 taps leave the counter
                                    // at 101, which is 0.505 and gives 2 keys.
                                    if (t_p.fillAmount > 0.88)
                                    {
                                        keyCounter = 4;
                                    }
                                    else if (t_p.fillAmount > 0.71f)
                                    {
                                        keyCounter = 3;
                                    }
                                    else if (t_p.fillAmount > 0.45f)
                                    {
                                        keyCounter = 2;
                                    }
                                    t_keycount.text = $"x{keyCounter}";
                                }).AsUnitObservable(),
                                Observable.Timer(System.TimeSpan.FromSeconds(1))
                                .Do(_3 => {
                                    // Arms a single click that plays the panel's close animation
                                    // and runs the reward logic in its callback.
                                    TreasureButton
                                    .OnClickAsObservable()
                                    .Take(1)
                                    .Subscribe(_4 =>
                                    {
                                        TreasurePanel.GetComponent<PanelAnimationController>().OnClose.OnNext(() => {
                                            TreasurePanel.SetActive(false);
                                            // With incentive ads off or ads not included, the keys
                                            // are granted directly. Otherwise they are granted
                                            // only in the reward-ad callback, and with no ad
                                            // available the player only gets a notice.
                                            if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
                                            {
                                                GameManager.ChangeKeyCount("宝箱", keyCounter);
                                                return;
                                            }
                                            if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.gift))
                                            {
                                                LorroFenEventMgr.InvokeAdRewardEvent(() => {
                                                    GameManager.ChangeKeyCount("宝箱", keyCounter);
                                                });
                                                VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.gift);
                                            }
                                            else
                                            {
                                                MessageBroker.Default.Publish(new ShowNoticeMessage()
                                                {
                                                    Message = "暂无广告，请稍后重试～"
                                                });
                                            }
                                        });
                                    })
                                    .AddTo(this);
                                }).AsUnitObservable()
                            )
                            .Subscribe()
                            .AddTo(this);

                            // 开启倒计时
                            Observable.Interval(System.TimeSpan.FromSeconds(1))
                            .TakeUntilDisable(t_timer)
                            .Subscribe(_2 =>
                            {
                                // Counts down from 15 once a second; the interval stops when
                                // t_timer is hidden as the tapping window ends.
                                t_timer.text = (--timeCounter).ToString();
                            })
                            .AddTo(this);
                        })
                        .AddTo(this);
                    }
                });
            });
        })
        .AddTo(this);

        // 当用户点击进入下一关时
        EnterNextLevelButton1
            .OnClickAsObservable()
            .Merge(EnterNextLevelButton2.OnClickAsObservable())
            .Where(_ => GameManager.TreasureCounter < 8)
            .ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ => {
                // Clicks are dropped while TreasureCounter is 8 or more and throttled to one per
                // second, so the treasure panel must be closed before moving on.
                VellenixAdSdkController.HideNativeAd();
                InGameEventsHandler.OnEnterNextLevel.OnNext(Unit.Default);
            })
            .AddTo(this);

        // 当用户点击看视频找灵感时
        GetTipButton1
            .OnClickAsObservable()
            .Merge(GetTipButton2.OnClickAsObservable())
            .ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ => {
                VellenixAdSdkController.HideNativeAd();
                // Without incentive ads or ads included, the tip buttons only publish a notice.
                // Otherwise an available reward ad grants one key from its reward callback.
                if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage()
                    {
                        Message = "暂未开放～"
                    });
                    return;
                }
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.end))
                {
                    LorroFenEventMgr.InvokeAdRewardEvent(() => {
                        GameManager.ChangeKeyCount("激励视频", 1);
                    });
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.end);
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

        // 当用户点击继续游戏时
        RestartButton
            .OnClickAsObservable()
            .Subscribe(_ => {
                VellenixAdSdkController.HideNativeAd();
                GameManager.ContinueGame();
            })
            .AddTo(this);

        // 当用户点击挂机游戏时
        EnterHangupButton
            .OnClickAsObservable()
            .Merge(EnterHangupButtonWithGift.OnClickAsObservable())
            .Subscribe(_ =>
            {
                VellenixAdSdkController.HideNativeAd();
                GameManager.EnterHangupScene();
            })
            .AddTo(this);

        // 当用户点击登录时
        SignUpButton
            .OnClickAsObservable()
            .Subscribe(_ => {
                VellenixAdSdkController.HideNativeAd();
                InGameEventsHandler.OnSignupButtonClick.OnNext(Unit.Default);
            })
            .AddTo(this);

        // Set once in Awake from the level info current at that time, not again on each clear.
        ResultText.text = GameManager.CurrentLevelInfo.LevelClearMessage.Text;
    }

    private void OnDestroy()
    {
        // Hides the native ad in case the screen is destroyed while the ad is still showing.
        VellenixAdSdkController.HideNativeAd();
    }
}
