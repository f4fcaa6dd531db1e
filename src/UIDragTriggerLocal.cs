/*
 * Drags a UI element in its parent's local space via EventSystem events, clamped in local units
 * around the position read in Awake; begin and end toggle isDragging, ask the controllers to check
 * completion, then raise OnBeginEvent and OnEndEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIDragTriggerLocal : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool bStopDrag;

    public bool bUseLimitRect;

    public RectOffset limitRect;

    Vector3 vecOffset;
    private Vector3 vecOld;

    public NodeController ncBeginDrag;
    public NodeController ncEndDrag;

    public UnityEvent OnBeginEvent;
    public UnityEvent OnEndEvent;

    [HideInInspector] public bool isDragging;

    void Awake()
    {
        // Because this is read in Awake, the clamp box centers on the local position the element
        // had when it awoke, not where it is when a drag starts.
        vecOld = transform.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;

        Vector2 vecPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform.parent.GetComponent<RectTransform>(),
            eventData.position, Camera.main, out vecPos);
        // The offset keeps the grab point under the pointer, and its z is the element's local z,
        // so OnDrag keeps that depth.
        vecOffset = transform.localPosition - new Vector3(vecPos.x, vecPos.y, 0);

        ncBeginDrag?.CheckCompletion();

        OnBeginEvent?.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (bStopDrag)
            return;

        Vector3 vecPos;
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform.parent.GetComponent<RectTransform>(),
            eventData.position, Camera.main, out localPoint);
        vecPos = new Vector3(localPoint.x, localPoint.y, 0) + vecOffset;

        if (bUseLimitRect)
        {
            // Unlike UIDragTrigger there is no 0.01 scale, so a left of 100 permits 100
            // parent-space units left of the start.
            vecPos.x = Mathf.Clamp(vecPos.x, vecOld.x - limitRect.left, vecOld.x + limitRect.right);
            vecPos.y = Mathf.Clamp(vecPos.y, vecOld.y - limitRect.bottom, vecOld.y + limitRect.top);
        }

        transform.localPosition = vecPos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;

        ncEndDrag?.CheckCompletion();

        OnEndEvent?.Invoke();
    }

    public void SetLimit(bool bLimit)
    {
        bUseLimitRect = bLimit;
    }

    public void SetStopDrag(bool bStop)
    {
        bStopDrag = bStop;
    }
}
