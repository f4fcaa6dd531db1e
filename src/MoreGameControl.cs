using UnityEngine;
using UnityEngine.UI;
using FensaRex;
using UniRx;

public class MoreGameControl : MonoBehaviour
{
    void Start()
    {
        bool b = VellenixConfigSdkController.GetBool("more");
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            b = VellenixConfigSdkController.GetBool("more");
            transform.gameObject.SetActive(b);
            if (b)
                GetComponent<Button>().onClick.AddListener(FensaRexController.MoreGame);
        });
    }
}
