/*
 * Drags this object in world space through EventSystem drag events, keeping the grab offset and
 * optionally clamping near its Start position; begin and end toggle isDragging and ask ncBeginDrag
 * and ncEndDrag to check completion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragTrigger : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool bStopDrag;

    public bool bUseLimitRect;

    public RectOffset limitRect;

    Vector3 vecOffset;
    private Vector3 vecOld;

    public NodeController ncBeginDrag;
    public NodeController ncEndDrag;

    [HideInInspector] public bool isDragging;

    void Start()
    {
        vecOld = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;

        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
        vecOffset = transform.position - pos;

        ncBeginDrag?.CheckCompletion();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // bStopDrag blocks movement only; begin and end still toggle isDragging and call the
        // controllers.
        if (bStopDrag)
            return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position) + vecOffset;

        if (bUseLimitRect)
        {
            // With the 0.01 scaling, a limitRect.top of 50 allows half a world unit above the
            // start.
            pos.x = Mathf.Clamp(pos.x, vecOld.x - limitRect.left * 0.01f, vecOld.x + limitRect.right * 0.01f);
            pos.y = Mathf.Clamp(pos.y, vecOld.y - limitRect.bottom * 0.01f, vecOld.y + limitRect.top * 0.01f);
        }

        transform.position = pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;

        ncEndDrag?.CheckCompletion();
    }
}
