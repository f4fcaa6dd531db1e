/*
 * At Start, calls GetEvaState, then one frame later sets eva active to the result of a second
 * call.
 */
using UnityEngine;
using FensaRex;
using UnityEngine.UI;
using UniRx;

public class LorrofenEvaControl : MonoBehaviour
{
    public GameObject eva;

    private void Start()
    {
        FensaRexController.GetEvaState();
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            eva.SetActive(FensaRexController.GetEvaState());
        });

    }

}
