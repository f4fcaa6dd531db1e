/*
 * Wires the in-game HUD. Each button logs a GameAnalysis event and then raises an
 * InGameEventsHandler event or publishes a panel message. The key count, treasure bar and head
 * info are kept in step with GameManager and HangupManager_New: the key text refreshes on every
 * OnKeyCountChange and the head info again on each OnLevelClear.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class InGameUiScript : MonoBehaviour
{
    public Button RetrunButton;
    public Button ResetButton;
    public Button TipButton;
    public Button SkipButton;
    public Button HeadButton, AddKeyButton;

    public GameObject HangupSceneEntrance;
    public Text KeyCountText;
    public Text TitleText;
    public Image imgHead;
    public Image imgIQProgress;

    [Space(10f)]
    public Image TreasureProgress;

    // Start is called before the first frame update
    private void Start()
    {
        KeyCountText.text = string.Format("X{0}", GameManager.KeyCount);

        // The emitted value is ignored and the text is re-read from GameManager.KeyCount, so any
        // change, up or down, updates it.
        GameManager.OnKeyCountChange.Subscribe(_ =>
        {
            KeyCountText.text = string.Format("X{0}", GameManager.KeyCount);
        })
        .AddTo(this);

        // 当用户点击返回按钮时
        RetrunButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                GameAnalysis.SendEvent("游戏界面_返回按钮");
                InGameEventsHandler.OnReturnButtonClick_Main.OnNext(Unit.Default);
            })
            .AddTo(this);

        // 当用户点击重置按钮时
        ResetButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                GameAnalysis.SendEvent("游戏界面_重置按钮");
                InGameEventsHandler.OnReset.OnNext(Unit.Default);
            })
            .AddTo(this);

        // 当用户点击提示按钮时
        TipButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                GameAnalysis.SendEvent("游戏界面_提示按钮");
                InGameEventsHandler.OnTipButtonClick.OnNext(Unit.Default);
            })
            .AddTo(this);

        // 当用户点击跳过按钮时
        SkipButton
            .OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(2))
            .Subscribe(_ =>
            {
                // ThrottleFirst drops further skip clicks for two seconds after one goes through.
                GameAnalysis.SendEvent("游戏界面_跳过按钮");
                InGameEventsHandler.OnLevelSkip.OnNext(Unit.Default);
            })
            .AddTo(this);

        // 当用户点击头像时
        HeadButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                GameAnalysis.SendEvent("游戏界面_称号按钮");
                MessageBroker.Default.Publish(new ShowRankingPanelMsg());
            })
            .AddTo(this);

        // 当用户点击添加按钮时
        AddKeyButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                GameAnalysis.SendEvent("游戏界面_加号按钮");
                MessageBroker.Default.Publish(new ShowShopPanel());
            })
            .AddTo(this);


        // 当关卡完成时
        InGameEventsHandler.OnLevelClear
        .Subscribe((_) =>
        {
            ChangeHeadInfo();
        })
        .AddTo(this);

        // The skip button is shown only when no extra level is set and CurrentFestivalLevel is -1
        // or lower; level 6 then hides it regardless.
        SkipButton.gameObject.SetActive(GameManager.CurrentExtraLevel == null&& !(GameManager.CurrentFestivalLevel > -1));



        if (GameManager.CurrentLevel == 6)
        {
            SkipButton.gameObject.SetActive(false);
        }

        // Unlike the finish screen, this shows the counter without clamping or animation; a
        // counter of 3 gives 3/8 = 0.375.
        TreasureProgress.fillAmount = GameManager.TreasureCounter / 8f;
        ChangeHeadInfo();
    }

    /// <summary>
    /// Shared by Start and the level-clear handler, so the head sprite, IQ progress and title
    /// always show HangupManager_New's current values.
    /// </summary>
    void ChangeHeadInfo()
    {
        imgHead.sprite = HangupManager_New.CurPlayerHeadSprite;
        imgHead.SetNativeSize();
        imgIQProgress.fillAmount = HangupManager_New.PercentIQToLevelUp;
        TitleText.text = HangupManager_New.CurTitile;
    }
}
