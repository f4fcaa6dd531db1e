/*
 * Passes when the distance between two transforms falls in an inclusive range. By default it uses
 * the planar XY distance; the flags switch it to the absolute X or Y gap alone.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Check, "距离检测")]
public class DistanceCheck : MonoBehaviour, INodeCompletionCheck
{
    public Transform t1;
    public Transform t2;
    public bool checkX;
    public bool checkY;
    public float MaxDistance;
    public float MinDistance;
    public bool LogDistance;

    public bool Check()
    {
        float distance = Vector2.Distance(t1.position,t2.position);
        if(checkX)
            distance = Mathf.Abs(t1.position.x - t2.position.x);
        // Y overrides X when both flags are set.
        if (checkY)
            distance = Mathf.Abs(t1.position.y - t2.position.y);
        if (LogDistance)
        {
            print(distance);
        }
        return distance >= MinDistance && distance <= MaxDistance;
    }
}
