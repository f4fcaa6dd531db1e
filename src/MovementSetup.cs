/*
 * Asks the node to check completion once the target's position has stopped changing for one frame.
 * The initial value is skipped, and the subscription ends with this component.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 当Tranform移动结束并停留一帧后发出触发信号
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Setup, "物体移动停止触发")]
public class MovementSetup : MonoBehaviour, INodeSetup
{
    public Transform TargetTransfrom;

    public void Setup(NodeController nc)
    {
        this.ObserveEveryValueChanged(_ => TargetTransfrom.position)
            .Skip(1)
            .ThrottleFrame(1)
            .Subscribe(_ =>
            {
                nc.CheckCompletion();
            })
            .AddTo(this);
    }
}
