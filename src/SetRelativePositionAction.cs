/*
 * When the node completes, places Item at Target's world position plus the Postition offset.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Action,"01-物体操作/设置相对位置")]
public class SetRelativePositionAction : NodeCompleteAction
{
    public Transform Item;
    public Transform Target;
    public Vector3 Postition;
    
    public override void OnComplete()
    {
        // The offset is added in world space and is not turned by Target's rotation.
        Item.position = Target.position+ Postition;
        FinishActing = true;
    }
}
