/*
 * Passes when the direction from origin to target lies inside angle ranges measured from origin's
 * up and right axes; both angles can be logged.
 */
using UnityEngine;


[NodeAttribute(NodeAttribute.NodeType.Check, "角度检测")]
public class AngleCheck : MonoBehaviour, INodeCompletionCheck
{
    public Transform origin;
    public Transform target;
    public float minUpAngle;
    public float maxUpAngle;
    public float minRightAngle;
    public float maxRightAngle;
    public bool LogUp;
    public bool LogRight;

    public bool Check()
    {

        Vector3 originToTarget = target.position - origin.position;
        float angleUp = Vector3.Angle(originToTarget, origin.up);
        float angleRight = Vector3.Angle(originToTarget, origin.right);
        if (LogUp)
        {
            Debug.Log("up:" + angleUp);
        }
        if (LogRight)
        {
            Debug.Log("right:" + angleRight);
        }
        

        // The bounds are exclusive, and Vector3.Angle returns 0 to 180 degrees; e.g. a target
        // straight along origin.right gives a right angle of 0 and an up angle of 90.
        return angleRight > minRightAngle && angleRight < maxRightAngle && angleUp > minUpAngle && angleUp < maxUpAngle;
    }
}
