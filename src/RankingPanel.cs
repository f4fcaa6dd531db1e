/*
 * Ranking panel that is hidden on Awake and opened by ShowRankingPanelMsg. Because the refresh is
 * tied to OnEnable, each opening reads IQ, title, defeat percentage, level progress, tree level
 * and head sprite again from HangupManager_New and GameManager.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;


public class RankingPanel : MonoBehaviour
{
    public Text txtIQ;
    public Text txtTitile;
    public Text txtPercent;
    public UnityEngine.UI.Text txtLevelProgress;
    public UnityEngine.UI.Text txtCurrentTreeLevel;
    public UnityEngine.UI.Text txtToTreeLevelUp;
    public Image imgHead;

    void Awake()
    {
        gameObject.SetActive(false);
        gameObject.OnEnableAsObservable()
        .Subscribe(_ =>
        {
            UpdateView();
        }).AddTo(this);

        MessageBroker.Default.Receive<ShowRankingPanelMsg>()
            .Subscribe(_=>
            {
                gameObject.SetActive(true);
            }).AddTo(this);

    }
    void UpdateView()
    {
        txtIQ.text = $"IQ:{HangupManager_New.IQ.ToString()}";
        txtTitile.text = $"{HangupManager_New.CurTitile}";
        // PercentDefeat is scaled by 100 and shown to three decimals, e.g. 0.12345 becomes
        // 12.345%.
        txtPercent.text = $"{HangupManager_New.PercentDefeat * 100:F3}%";
        txtLevelProgress.text = $"{GameManager.PassedLevelCount}/{GameManager.TotalLevelCount}";
        // The tree level is shown one-based, so a stored 0 reads as Lv.1.
        txtCurrentTreeLevel.text = $"Lv.{HangupManager_New.CurrentTreeLevel + 1}";
        txtToTreeLevelUp.text = $"{HangupManager_New.IQToTreeLevelUp} IQ";
        imgHead.sprite = HangupManager_New.CurPlayerHeadSprite;
        imgHead.SetNativeSize();
    }
}
public class ShowRankingPanelMsg
{
}
