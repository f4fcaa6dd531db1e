/*
 * Calls nc.CheckCompletion when TargetTransfrom's scale has changed and then held for a frame.
 * Skip(1) ignores the first observed value.
 */
using UnityEngine;
using UniRx;

[Node(NodeAttribute.NodeType.Setup, "物体大小停止变化触发")]
public class ChangeScaleStopSetup : MonoBehaviour, INodeSetup
{
    public Transform TargetTransfrom;

    public void Setup(NodeController nc)
    {
        this.ObserveEveryValueChanged(_ => TargetTransfrom.localScale).Skip(1).ThrottleFrame(1).Subscribe(_ =>
        {
            nc.CheckCompletion();
        }).AddTo(this);

    }
}
