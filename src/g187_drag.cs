/*
 * While the pointer is held after leaving the object, tr turns to face the pointer within
 * AngleMinMax. A shake animation and a 0.9 by 1.1 squash also play. Releasing or re-entering
 * pauses the shake and restores full scale. Pointer events only set flags, and Update acts on them
 * each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class g187_drag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    bool pointDown;
    bool pointExit;
    bool shaking;

    public Transform tr;
    public Vector2 AngleMinMax;

    public void OnPointerDown(PointerEventData eventData)
    {
        pointDown = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointExit = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointExit = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointDown = false;
    }

    void Update()
    {
        if (pointDown && pointExit)
        {
            // shaking keeps the start and stop tweens from restarting every frame.
            if (!shaking)
            {
                tr.GetComponent<DOTweenAnimation>()?.DOPlay();
                tr.DOScale(new Vector2(0.9f, 1.1f), 0.3f);
                shaking = true;
            }

            var diff = tr.gameObject.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // diff points from the pointer to tr, so after adding 90 the angle runs from -90 to
            // 270. The pointer straight above tr gives 0, and straight below gives 180.
            var angle = 90 + Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // When the pointer's angle leaves the range, the rotation keeps its last value rather
            // than snapping to a limit.
            if (angle >= AngleMinMax.x && angle <= AngleMinMax.y)
            {
                tr.localEulerAngles = new Vector3(0, 0, Mathf.Clamp(angle, AngleMinMax.x, AngleMinMax.y));
            }
        }
        else
        {
            if (shaking)
            {
                tr.GetComponent<DOTweenAnimation>()?.DOPause();
                tr.DOScale(new Vector2(1, 1), 0.3f);
                shaking = false;
            }
        }
    }
}
