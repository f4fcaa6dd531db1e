/*
 * On every left mouse press, converts the mouse position into this RectTransform's local space
 * through the child camera named "UI Camera". It then moves the rect's anchored position to that
 * point. The subscription lives as long as this object.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx.Triggers;

public class ClickPositionToRect : MonoBehaviour
{
    Vector2 localPoint;
    RectTransform rect;
    Camera uiCamera;
    private void Start()
    {
        // Find returns null when no child has this name, and the GetComponent call then throws.
        uiCamera = transform.Find("UI Camera").GetComponent<Camera>();
        rect = GetComponent<RectTransform>();
        Observable.EveryUpdate().Where(_ => Input.GetMouseButtonDown(0)).Subscribe(_ =>
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, (Vector2)Input.mousePosition, uiCamera,out localPoint);
            Debug.Log(localPoint);
            rect.anchoredPosition = localPoint ;
        }).AddTo(this);
    }
}
