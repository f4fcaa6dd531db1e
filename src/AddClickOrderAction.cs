/*
 * Appends this GameObject's name to a ClickOrderCheck's sequence when the node completes.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Action, "07-密码相关/点击顺序/添加点击顺序")]
public class AddClickOrderAction : NodeCompleteAction
{
    public ClickOrderCheck clickOrderCheck;

    public override void OnComplete()
    {
        clickOrderCheck.AddClick(gameObject);
        FinishActing = true;
    }
}
