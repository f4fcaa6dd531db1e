/*
 * Notice panel that is hidden on Awake and appears on a ShowFirstGoParkNoticeMessage in its
 * first-visit layout, with only the unlock text and first-go button visible. Either go button asks
 * the required PanelAnimationController to close. It passes a callback that hides the panel and
 * runs the confirm action stored from the latest message.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(PanelAnimationController))]
public class InGameParkNoticePanel : MonoBehaviour
{
    PanelAnimationController ac;

    System.Action closeAction;
    [SerializeField] Button GoButton;
    [SerializeField] Button GoFirstButton;
    [SerializeField] Button ContinueButton;
    [SerializeField] UnityEngine.UI.Text MessageTextGrow;
    [SerializeField] UnityEngine.UI.Text MessageTextUnlock;


    void Awake()
    {
        ac = GetComponent<PanelAnimationController>();
        gameObject.SetActive(false);

        Observable.Merge(GoButton.OnClickAsObservable(), GoFirstButton.OnClickAsObservable())
        .Subscribe(_ =>
        {
            ac.OnClose.OnNext(() =>
            {
                gameObject.SetActive(false);
                closeAction?.Invoke();
            });
        }).AddTo(this);
        MessageBroker.Default.Receive<ShowFirstGoParkNoticeMessage>()
        .Subscribe(msg =>
        {
            // Each message replaces the stored action, so only the newest sender's action runs on
            // close.
            closeAction = msg.ConfirmAction;
            MessageTextGrow.gameObject.SetActive(false);
            MessageTextUnlock.gameObject.SetActive(true);
            this.GoFirstButton.gameObject.SetActive(true);
            this.GoButton.gameObject.SetActive(false);
            this.ContinueButton.gameObject.SetActive(false);
            gameObject.SetActive(true);


        }).AddTo(this);
    }

}
public class ShowFirstGoParkNoticeMessage
{
    public System.Action ConfirmAction;
}
