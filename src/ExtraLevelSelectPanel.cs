/*
 * Lets the player pick one of six extra levels on a given extra trunk. ShowExtraLevelSelectMsg
 * stores the trunk index and then activates the panel. Activation refreshes the six passed marks.
 * Each button forwards a fixed level index from 0 to 5, together with the stored trunk, to
 * GameManager.EnterExtraLevel.
 */
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ExtraLevelSelectPanel : MonoBehaviour
{
    public Button btnLevel1;
    public Button btnLevel2;
    public Button btnLevel3;
    public Button btnLevel4;
    
    public Button btnLevel5;
    public Button btnLevel6;
    
    public Button btnRetrun;
    
    public GameObject goPassed1;
    public GameObject goPassed2;
    public GameObject goPassed3;
    public GameObject goPassed4;
    public GameObject goPassed5;
    public GameObject goPassed6;

    /// <summary>
    /// Stays 0 until the first message arrives, so a panel enabled any other way shows trunk 0.
    /// </summary>
    private int ExtraTrunkIndex;

    public void Awake()
    {
        gameObject.SetActive(false);

        MessageBroker.Default.Receive<ShowExtraLevelSelectMsg>().Subscribe(a =>
        {
            ExtraTrunkIndex = a.ExtraTrunkIndex;
            gameObject.SetActive(true);
        }).AddTo(this);
        

        btnLevel1
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(0); }).AddTo(this);
        
        btnLevel2
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(1); }).AddTo(this);
        
        btnLevel3
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(2); }).AddTo(this);
        
        btnLevel4
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(3); }).AddTo(this);
        
        btnLevel5
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(4); }).AddTo(this);
        
        btnLevel6
            .OnClickAsObservable().Subscribe(_ => { GoExtraLevel(5); }).AddTo(this);

        // Enabling happens at the SetActive call right after the trunk index is assigned, so the
        // marks always reflect the requested trunk.
        gameObject.OnEnableAsObservable().Subscribe(_ =>
        {
            UpdateView();
        }).AddTo(this);
    }

    public void UpdateView()
    {
        // A state above 1 counts as passed, and 0 or 1 hides the mark. The trunk's row must hold
        // at least six entries.
        goPassed1.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][0] > 1);
        goPassed2.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][1] > 1);
        goPassed3.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][2] > 1);
        goPassed4.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][3] > 1);
        goPassed5.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][4] > 1);
        goPassed6.SetActive(HangupManager_New.ExtraLevelDataState[ExtraTrunkIndex][5] > 1);
    }

    public void GoExtraLevel(int nLevelIndex)
    {
        GameManager.EnterExtraLevel(ExtraTrunkIndex, nLevelIndex);
    }
}

public class ShowExtraLevelSelectMsg
{
    public int ExtraTrunkIndex;
}
