/*
 * Writes a fixed local position, scale and Euler rotation to the target on completion.
 */
using UnityEngine;

/// <summary>
/// 在节点完成序列中设置localPostion,localScale,localRotation
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Action, "01-物体操作/设置transform")]
public class SetTransformAction : NodeCompleteAction
{
    public Transform TargetTransform;
    public Vector3 Postition;
    /// <summary>
    /// Defaults to one so an unset scale does not shrink the target to nothing.
    /// </summary>
    public Vector3 Scale = Vector3.one;
    public Vector3 Rotation;


    public override void OnComplete()
    {
        TargetTransform.localPosition = Postition;
        TargetTransform.localScale = Scale;
        TargetTransform.localEulerAngles = Rotation;
        FinishActing = true;
    }
}
