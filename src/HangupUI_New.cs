/*
 * Drives the hang-up screen. Awake wires the sign-up, ranking, festival and dress buttons so each
 * sends an analytics event and then raises its action through an event subject, the MessageBroker
 * or a scene change. Awake then sets the new-dress badge and refreshes the IQ text and festival
 * notice. A coroutine can save a screenshot to persistent storage and notify an observer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class HangupUI_New : MonoBehaviour
{
    public GameObject goPanelRoot;
    public GameObject goFestivalNotice;
    public GameObject goHasNewDress;


    public TMP_Text txtIQ;
    public Button btnSignUp;
    public Button btnShop;
    public Button btnCamera;
    public Button btnRanking;
    public Button btnGoFestival;
    public Button btnGoDress;
    private string capturePath => Application.persistentDataPath + "/MyCaptureScreen.png";

    void Awake()
    {
        btnSignUp.OnClickAsObservable().Subscribe(_ =>
        {
            GameAnalysis.SendEvent("公园界面_签到按钮");
            InGameEventsHandler.OnSignupButtonClick.OnNext(Unit.Default);
        }).AddTo(this);
        btnRanking.OnClickAsObservable().Subscribe(_ =>
        {
            GameAnalysis.SendEvent("公园界面_IQ按钮");
            MessageBroker.Default.Publish(new ShowRankingPanelMsg());
        }).AddTo(this);
        btnGoFestival.OnClickAsObservable().Subscribe(_ =>
        {
            GameAnalysis.SendEvent("公园界面_春节关卡按钮");
            GameManager.EnterFestivalLevelSelectScene();
        }).AddTo(this);
        btnGoDress.OnClickAsObservable().Subscribe(_ =>
        {
            GameAnalysis.SendEvent("公园界面_装扮按钮");
            // Clears the new-dress badge both on screen and in HangupManager_New, so it stays
            // hidden when this screen is built again.
            goHasNewDress.SetActive(false);
            HangupManager_New.HaveNewDress = false;
            MessageBroker.Default.Publish(new ShowDressPanelMsg());

        }).AddTo(this);

        goHasNewDress.SetActive(HangupManager_New.HaveNewDress);
        UpdateView();
    }

    void UpdateView()
    {
        txtIQ.text = $"IQ:{HangupManager_New.IQ.ToString()}";

        // Shown until FestivalManager.AllLevelClear becomes true.
        goFestivalNotice.SetActive(!FestivalManager.AllLevelClear);
    }

    IEnumerator CaptureScreenShot(IObserver<Unit> onComplete)
    {
        // Waits one frame before capturing. If an exception is caught, it is logged and the
        // observer is never notified.
        yield return null;
        try
        {
            ScreenCapture.CaptureScreenshot(capturePath);
            onComplete.OnNext(Unit.Default);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            yield break;
        }
    }
}
