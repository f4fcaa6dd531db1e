/*
 * Has no Take(1), so CheckCompletion runs every frame while y stays between 0.8 and 1.
 */
using UniRx;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Setup, "设备竖屏颠倒触发")]
public class MobileUpsideDownSetup : MonoBehaviour, INodeSetup
{
    public void Setup(NodeController nc)
    {
        Observable.EveryUpdate()
            .Where(_ => Input.acceleration.y >= 0.8f && Input.acceleration.y <= 1f)
            .Subscribe(_ => { nc.CheckCompletion(); }).AddTo(this);
    }
}
