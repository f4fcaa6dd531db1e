/*
 * Festival notice panel, hidden on Awake, that a ShowSpringFestivalOpenMsg shows in either its
 * open state or its countdown state. While active, it rewrites the countdown every frame from
 * FestivalManager's remaining seconds. Its go button enters the festival level-select scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using UnityEngine.AddressableAssets;
using DG.Tweening;

public class SpringFestivalNoticePanel : MonoBehaviour
{
    public GameObject goOpen;
    public GameObject goTimer;
    public Button btnGo;
    public Text txtH;
    public Text txtM;
    public Text txtS;
    public void Awake()
    {
        gameObject.SetActive(false);
        
        // Sets the initial open or countdown layout; a later message overrides it with its own
        // flag.
        var readyToOpen = FestivalManager.ReadyToOpen;
        goOpen.SetActive(readyToOpen);
        goTimer.SetActive(!readyToOpen);
        MessageBroker.Default.Receive<ShowSpringFestivalOpenMsg>()
        .Subscribe(a =>
        {
            goOpen.SetActive(a.bShowOpen);
            goTimer.SetActive(!a.bShowOpen);
            gameObject.SetActive(true);
        }).AddTo(this);

        Observable.EveryUpdate().Where(_ => gameObject.activeSelf).Subscribe(_ =>
        {
            var remaining = FestivalManager.RemainSecondToOpenFestivalLevl;
            // Splits the seconds into two-digit fields, e.g. 3725 gives 01, 02 and 05.
            txtH.text =string.Format("{0:00}", Mathf.FloorToInt(remaining / 3600));
            txtM.text = string.Format("{0:00}", Mathf.FloorToInt((remaining % 3600) / 60));
            txtS.text = string.Format("{0:00}", Mathf.FloorToInt(remaining % 60));
        }).AddTo(this);

        btnGo.OnClickAsObservable().Subscribe(_ =>
        {
            GameManager.EnterFestivalLevelSelectScene();
        }).AddTo(this);
    }
}
public class ShowSpringFestivalOpenMsg
{
    public bool bShowOpen;
}
