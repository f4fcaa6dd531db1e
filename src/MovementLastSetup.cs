/*
 * Asks the node to check completion on every frame in which the target's position differs from the
 * last one. The initial value is skipped, and the subscription lasts as long as this component.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 当Tranform位置每次变化时发出触发信号
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Setup, "物体移动持续触发")]
public class MovementLastSetup : MonoBehaviour, INodeSetup
{
    public Transform TargetTransfrom;

    public void Setup(NodeController nc)
    {
        this.ObserveEveryValueChanged(_ => TargetTransfrom.position)
            .Skip(1)
            .Subscribe(_ =>
            {
                nc.CheckCompletion();
            })
            .AddTo(this);
    }
}
