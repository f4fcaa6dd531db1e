/*
 * While the pointer is held, rotates tr to follow the pointer within AngleMinMax. When stretching
 * is set, it also sets tr's RectTransform width to the pointer's distance from tr in the parent's
 * local space. Awake records the starting angle and width so that reset can restore both.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class g191_drag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool pointDown;
    public Transform tr;
    public Vector2 AngleMinMax;
    public bool stretching;
    private float distance;
    private float startAngle;
    private float startWidth;

    private void Awake()
    {
        startAngle = tr.localEulerAngles.z;
        startWidth = tr.GetComponent<RectTransform>().rect.width;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out var localPoint);
        distance = Vector2.Distance(localPoint, tr.localPosition);
        pointDown = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pointDown = false;
    }
    public void reset()
    {
        tr.localEulerAngles = new Vector3(0, 0, startAngle);
        tr.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, startWidth);
    }
    void Update()
    {
        if (pointDown)
        {
            var diff = tr.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Adding 180 gives the direction from tr to the pointer, from 0 to 360
            // counterclockwise from the right. A pointer straight above tr gives 90.
            var angle = 180 + Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // A min above the max describes a range that wraps past 360. For example, (300, 60)
            // accepts 300 to 360 and 0 to 60.
            if (AngleMinMax.x > AngleMinMax.y)
            {
                if (angle >= AngleMinMax.x || angle <= AngleMinMax.y)
                {
                    tr.localEulerAngles = new Vector3(0, 0, angle);
                }
            }
            else
            {
                if (angle >= AngleMinMax.x && angle <= AngleMinMax.y)
                {
                    tr.localEulerAngles = new Vector3(0, 0, angle);
                }
            }
            if (stretching)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out var localPoint);
                // The width is recomputed from the pointer every frame, so letting go leaves tr at
                // its last stretched width until reset.
                tr.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Vector2.Distance(localPoint, tr.localPosition));
            }
        }
    }
}
