/*
 * Completes a node once the pointer has been held on this Image for holdTime seconds. Pointer down
 * starts a per-frame countdown, while exit, release, or a drag of 30 or more from the press point
 * cancels it and resets it. On reaching zero the countdown resets and calls CheckCompletion once,
 * so a further trigger needs a new press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class PressAndHoldImage : MonoBehaviour
{
    Image image;
    public float holdTime;
    float timeLeft;
    bool isPress;
    public NodeController nc;
    public Vector2 downPos;
    private void Start()
    {
        image = GetComponent<Image>();
        timeLeft = holdTime;
        image.OnPointerDownAsObservable().Subscribe(a => {
            downPos = a.position;
            isPress = true;
        }).AddTo(this);
        image.OnPointerExitAsObservable().Subscribe(_ => {
            isPress = false;
            timeLeft = holdTime;
        }).AddTo(this);
        image.OnPointerUpAsObservable().Subscribe(_ => {
            timeLeft = holdTime;
            isPress = false;
        }).AddTo(this);
        image.OnDragAsObservable().Subscribe(a => {
            // Drags that stay within 30 screen units of downPos are tolerated. For example, moving
            // 20 away keeps the hold counting.
            if ((downPos - a.position).magnitude < 30f)
                return;
            timeLeft = holdTime;
            isPress = false;
        }).AddTo(this);
        Observable.EveryUpdate().Where(_ => isPress == true).Subscribe(__ => {
            timeLeft -= Time.deltaTime;
            if(timeLeft <= 0)
            {
                isPress = false;
                timeLeft = holdTime;
                nc?.CheckCompletion();
            }
        }).AddTo(this);
    }

}
