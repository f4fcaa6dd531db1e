/*
 * Level-up panel that is hidden on Awake and shown by a ShowLevelUpNoticeMessage. It displays the
 * current player sprite and title from HangupManager_New and plays a level-up sound. Its go-park
 * button runs the close animation, then the message's confirm action. The static active flag is
 * cleared in Awake, set when the panel is shown, and left true by closing here.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class LevelUpNoticePanel : MonoBehaviour
{
    PanelAnimationController ac;

    public Button btnGoPark;
    public Text txtTitile;
    public Image imgPlayer;

    System.Action closeAction;
    public static bool active = false;

    void Awake()
    {
        gameObject.SetActive(false);
        active = false;
        ac = GetComponent<PanelAnimationController>();


        btnGoPark.OnClickAsObservable()
            .Subscribe(_ =>
            {
                ac.OnClose.OnNext(() =>
                {
                    gameObject.SetActive(false);
                    closeAction?.Invoke();
                });
            }).AddTo(this);

        MessageBroker.Default.Receive<ShowLevelUpNoticeMessage>()
            .Subscribe(msg =>
            {
                active = true;
                imgPlayer.sprite = HangupManager_New.CurPlayerSprite;
                // Resizes the image to match the new sprite's own pixel size.
                imgPlayer.SetNativeSize();
                txtTitile.text = HangupManager_New.CurTitile;
                closeAction = msg.ConfirmAction;
                gameObject.SetActive(true);
                SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_LevelUp);
            }).AddTo(this);
    }

}

public class ShowLevelUpNoticeMessage
{
    public string Message;
    public System.Action ConfirmAction;
}
