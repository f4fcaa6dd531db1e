/*
 * On completion, rotates target about Z toward the current pointer position and reports finished.
 */
using DigitalRubyShared;
using UnityEngine;

public class RotateByFingerSwipeAction : NodeCompleteAction
{
    public SwipeGestureRecognizerComponentScript swipeFinger;
    public Transform target;

    public override void OnComplete()
    {
        Vector3 vecTouch = Camera.main.ScreenToWorldPoint(
            new Vector3(Input.mousePosition.x, Input.mousePosition.y, target.position.z)) - target.position;
        vecTouch = vecTouch.normalized;
        // Vector2.Angle is unsigned, so x supplies the sign: a pointer straight right of the
        // target gives +90, straight left gives -90.
        target.localRotation =
            Quaternion.AngleAxis(Vector2.Angle(Vector2.down, vecTouch) * (vecTouch.x < 0 ? -1 : 1), Vector3.forward);
        FinishActing = true;
    }
}
