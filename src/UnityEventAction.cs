/*
 * Invokes the serialized unityEvent when the node completes, then reports the action finished in
 * the same call.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 在指定节点执行Unity事件
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Action, "04-Unity事件")]
public class UnityEventAction : NodeCompleteAction
{
    [SerializeField]
    public UnityEvent unityEvent;

    public override void OnComplete()
    {
        unityEvent.Invoke();
        FinishActing = true;
    }
}
