/*
 * Asks whether to play a special level. The panel hides itself on Start. Yes and No each take at
 * most one click per second. Either one plays the close animation, then hides the panel and enters
 * or skips the special level.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class SPLevelNoticePanelController : MonoBehaviour
{

    public Button Yes;
    public Button No;

    public PanelAnimationController ac;
    void Start()
    {
        gameObject.SetActive(false);
        //是
        Yes.OnClickAsObservable().TakeUntilDestroy(this).ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ =>
            {
                ac.OnClose.OnNext(() =>
                {
                    gameObject.SetActive(false);
                    // The level is entered only in the close animation's callback, after the panel
                    // is hidden.
                    GameManager.EnterSpLevel();

                });
            })
            .AddTo(this);
        
        //否
        No.OnClickAsObservable().TakeUntilDestroy(this).ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ =>
            {
                ac.OnClose.OnNext(() =>
                {
                    gameObject.SetActive(false);
                    GameManager.SkipSpLevel();

                });
            })
            .AddTo(this);
    }

}
