/*
 * Reads the config bool "more" and reads it again one frame later. It hides this object when the
 * value is false; when true, it wires the Button to the SDK's more-games call.
 */
using UnityEngine;
using UnityEngine.UI;
using FensaRex;
using UniRx;

public class MoreGameControl : MonoBehaviour
{
    void Start()
    {
        bool showMore = VellenixConfigSdkController.GetBool("more");
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            showMore = VellenixConfigSdkController.GetBool("more");
            transform.gameObject.SetActive(showMore);
            if (showMore)
                GetComponent<Button>().onClick.AddListener(FensaRexController.MoreGame);
        });
    }
}
