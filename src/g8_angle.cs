/*
 * Slides item along local x by the direction from item to target. A direction of 0 degrees maps to
 * moveMinMax.y and 180 degrees maps to moveMinMax.x.
 */
using UnityEngine;

public class g8_angle : NodeCompleteAction
{
    public Transform item;
    public Transform target;
    public Vector2 moveMinMax;

    public override void OnComplete()
    {
        Vector2 toward = target.transform.position - item.position;
        // Abs folds directions below and above the x axis into the same 0–180 range, so 90 degrees
        // puts item halfway.
        var angle = Mathf.Abs(Mathf.Atan2(toward.y, toward.x) * Mathf.Rad2Deg);
        Debug.Log(angle / 180);
        item.localPosition = new Vector2(moveMinMax.x + (1 - angle / 180) * (moveMinMax.y - moveMinMax.x),
            item.localPosition.y);

        FinishActing = true;
    }
}
