using System;
using UnityEngine;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx.Triggers;

public class ClickPositionToRect : MonoBehaviour
{
    Vector2 pos;
    RectTransform rect;
    Camera c;
    private void Start()
    {
        c = transform.Find("UI Camera").GetComponent<Camera>();
        rect = GetComponent<RectTransform>();
        Observable.EveryUpdate().Where(_ => Input.GetMouseButtonDown(0)).Subscribe(_ =>
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, (Vector2)Input.mousePosition, c,out pos);
            Debug.Log(pos);
            rect.anchoredPosition = pos ;
        }).AddTo(this);
    }
}
