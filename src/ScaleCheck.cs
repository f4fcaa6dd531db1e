/*
 * Passes when the target's local scale lies strictly between MinScale and MaxScale on X, on Y, or
 * on both axes.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Check, "物体大小检测")]
public class ScaleCheck : MonoBehaviour, INodeCompletionCheck
{
    public Transform TargetTransfrom;
    public float MaxScale;
    public float MinScale;
    public bool CheckX;
    public bool CheckY;
    public bool Check()
    {
        // CheckX takes precedence over CheckY; with neither flag set, both axes must be in range.
        if (CheckX)
        {
            return TargetTransfrom.localScale.x > MinScale && TargetTransfrom.localScale.x < MaxScale;
        }
        else if (CheckY)
        {
            return TargetTransfrom.localScale.y > MinScale && TargetTransfrom.localScale.y < MaxScale;
        }
        else
        {
            return TargetTransfrom.localScale.x > MinScale && TargetTransfrom.localScale.x < MaxScale && TargetTransfrom.localScale.y > MinScale && TargetTransfrom.localScale.y < MaxScale;
        }
        
    }
}
