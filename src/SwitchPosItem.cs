/*
 * When a drag ends, swaps this object's position with whatever trigger collider it overlaps, or
 * snaps it back to where the drag began if nothing overlaps.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwitchPosItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private Vector3 posOld;

    private Transform transTarget;

    void Awake()
    {
        posOld = transform.position;
        transTarget = transform;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the most recently entered collider is kept, and leaving any collider resets to self
        // even if another still overlaps.
        transTarget = collision.transform;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        transTarget = transform;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        posOld = transform.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Switch();
    }

    public void Switch()
    {
        if (transTarget == transform)
        {
            transform.position = posOld;
        }
        else
        {
            transform.position = transTarget.position;
            transTarget.position = posOld;
        }
    }
}
