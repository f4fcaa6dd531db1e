/*
 * Runs a sign-up panel. On its first Start in a run the panel shows itself if GameManager allows
 * sign-up, and it shows again whenever the sign-up button event fires. Refresh reads the sign-up
 * count and the time left from GameManager, then picks which finish images, button or countdown to
 * show. It runs again after each sign-up, when focus returns, and when the countdown ends. A
 * per-frame ticker counts remainTime down while the countdown text is active. Every subscription
 * is bound to this object with AddTo.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using System;

public class AttendanceController : MonoBehaviour
{
    public List<GameObject> FinishImageList;
    public Button NoAdSignupButton;
    public Button AdSignupButton;
    public Text RemainText;
    const string NEW_COMER_TITLE = "nc_su";
    double remainTime;
    /// <summary>
    /// Static, so it is shared by all instances for the whole run: after the first automatic show,
    /// later Start calls keep the panel hidden.
    /// </summary>
    private static bool auto_show = true;
    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.CanSignup() && auto_show)
        {
            this.gameObject.SetActive(true);
            auto_show = false;
        }
        else
        {
            this.gameObject.SetActive(false);
        }

        InGameEventsHandler.OnSignupButtonClick.Subscribe(_=> {

            this.gameObject.SetActive(true);
            auto_show = false;

        }).AddTo(this);

        // Sets remainTime and the first layout before the per-frame ticker below reads them.
        Refresh();

        GameManager.OnSignup.Subscribe(_ => Refresh()).AddTo(this);

        // Only true values pass, so the panel refreshes when focus is gained and not when it is
        // lost.
        UnityDispatcher.OnAppFocusChange.Where(n=>n).Subscribe(_ => Refresh()).AddTo(this);


        // Ticks while the countdown shows; once it runs out, Refresh reads the state again until
        // sign-in opens. For example, 3725 s shows as 01:02:05.
        Observable.EveryUpdate().Where(_ => RemainText.gameObject.activeSelf).Subscribe(_ =>
        {
            remainTime -= Time.deltaTime;
            // Convert.ToInt32 rounds to nearest rather than truncating, so 1.6 s left shows
            // 00:00:02.
            var seconds = Convert.ToInt32(remainTime);
            RemainText.text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
            if (remainTime <= 0)
                Refresh();
        }).AddTo(this);

        AdSignupButton.OnClickAsObservable().Subscribe(_ =>
        {
            GameManager.SignUp();
        }).AddTo(this);
        NoAdSignupButton.OnClickAsObservable().Subscribe(_ =>
        {
            GameManager.SignUp();
        }).AddTo(this);

    }

    public void Refresh()
    {
        remainTime = GameManager.GetSignUpDateDiff();
        for (int i = 0; i < FinishImageList.Count; i++)
        {

            // Images with an index below SignupCount are lit; a count of 3 lights images 0 to 2.
            FinishImageList[i].SetActive(i<GameManager.SignupCount );
        }
        if (GameManager.CanSignup())
        {
            // A count of 0 offers NoAdSignupButton and any other count offers AdSignupButton; both
            // call the same GameManager.SignUp.
            AdSignupButton.gameObject.SetActive(GameManager.SignupCount!=0);
            NoAdSignupButton.gameObject.SetActive(GameManager.SignupCount == 0);
            RemainText.gameObject.SetActive(false);
        }
        else
        {
            // At 7 or more sign-ups nothing shows here, neither buttons nor countdown.
            RemainText.gameObject.SetActive(GameManager.SignupCount<7);
            AdSignupButton.gameObject.SetActive(false);
            NoAdSignupButton.gameObject.SetActive(false);
        }
    }

}
