/*
 * ShowEvaluation registers GoToMarket as the only market-return handler and then opens the market
 * through the SDK. When the SDK reports the return, the hide event is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using FensaRex;

public class EvaluationController : MonoBehaviour
{
    public SQLIdHolder isDone;
    public Button btn;
    public UnityEngine.Events.UnityEvent hide;
    Text text;

    private void Start()
    {
        text = btn.transform.GetChild(0).GetComponent<Text>();
    }

    public void ShowEvaluation()
    {
        LorroFenEventMgr.InvokeGoToMarketEvent(GoToMarket);
        FensaRexController.GotoMarket();
    }

    void GoToMarket()
    {
        hide.Invoke();
    }

    void OnEnable()
    {
    }
}
