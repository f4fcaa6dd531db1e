/*
 * Tracks whether the pointer is held on this object. On press and on release it completes the
 * matching optional node and fires the matching UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnButtonPressed : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    [HideInInspector]
    public bool OnPressed;
    public NodeController PointerDownNC;
    public NodeController PointerUpNC;

    public UnityEvent PointerDownEvent;
    public UnityEvent PointerUpEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Updated before the callbacks, so a completion check run from them reads the new state.
        OnPressed = true;
        PointerDownNC?.CheckCompletion();
        PointerDownEvent?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPressed = false ;
        PointerUpNC?.CheckCompletion();
        PointerUpEvent?.Invoke();
    }
}
