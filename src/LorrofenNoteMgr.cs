/*
 * When SDK initialisation succeeds, shows the privacy policy, calls GetKefuState, and one frame
 * later sets go active to a second result.
 */
using UnityEngine;
using FensaRex;
using UniRx;
public class LorrofenNoteMgr : MonoBehaviour
{
    public GameObject go;
    void Awake()
    {
        FensaRex.FensaRexController.OnInitSuccess += (s) => {
            FensaRexController.ShowPrivacyPolicy();
            FensaRexController.GetKefuState();
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                go.SetActive(FensaRexController.GetKefuState());
            }).AddTo(this);
        };
    }

}
