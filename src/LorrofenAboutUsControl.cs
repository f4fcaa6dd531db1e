/*
 * Each time this object is enabled, calls GetKefuState, then one frame later sets about active to
 * the result of a second call.
 */
using UnityEngine;
using FensaRex;
using UnityEngine.UI;
using UniRx;

public class LorrofenAboutUsControl : MonoBehaviour
{
    public GameObject about;

    private void OnEnable()
    {
        FensaRexController.GetKefuState();
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            about.SetActive(FensaRexController.GetKefuState());
        });

    }

}
