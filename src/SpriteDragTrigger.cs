/*
 * Drags this collider-backed object with the mouse, keeping the grab offset, optionally clamped to
 * a box around its Start position.
 */
using System.Dynamic;
using UnityEngine;

public class SpriteDragTrigger : MonoBehaviour
{
    public bool bUseLimitRect;

    public RectOffset limitRect;

    Vector3 vecOffset;
    private Vector3 vecOld;

    void Start()
    {
        vecOld = transform.position;
    }

    void OnMouseDown()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        vecOffset = transform.position - pos;
    }

    void OnMouseDrag()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) + vecOffset;
        if (bUseLimitRect)
        {
            // limitRect values are scaled by 0.01, so a left of 100 allows moving one world unit
            // left of the start.
            pos.x = Mathf.Clamp(pos.x, vecOld.x - limitRect.left * 0.01f, vecOld.x + limitRect.right * 0.01f);
            pos.y = Mathf.Clamp(pos.y, vecOld.y - limitRect.bottom * 0.01f, vecOld.y + limitRect.top * 0.01f);
        }

        transform.position = pos;
    }
}
