using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class PressAndHoldImage : MonoBehaviour
{
    Image image;
    public float holdTime;
    float tempTime;
    bool isPress;
    public NodeController nc;
    public Vector2 downPos;
    private void Start()
    {
        image = GetComponent<Image>();
        tempTime = holdTime;
        image.OnPointerDownAsObservable().Subscribe(a => {
            downPos = a.position;
            isPress = true;
        }).AddTo(this);
        image.OnPointerExitAsObservable().Subscribe(_ => {
            isPress = false;
            tempTime = holdTime;
        }).AddTo(this);
        image.OnPointerUpAsObservable().Subscribe(_ => {
            tempTime = holdTime;
            isPress = false;
        }).AddTo(this);
        image.OnDragAsObservable().Subscribe(a => {
            if ((downPos - a.position).magnitude < 30f)
                return;
            tempTime = holdTime;
            isPress = false;
        }).AddTo(this);
        Observable.EveryUpdate().Where(_ => isPress == true).Subscribe(__ => {
            tempTime -= Time.deltaTime;
            if(tempTime <= 0)
            {
                isPress = false;
                tempTime = holdTime;
                nc?.CheckCompletion();
            }
        }).AddTo(this);
    }

}
