/*
 * Waits until the accelerometer's z reading is between 0.8 and 1 inclusive, then calls
 * CheckCompletion once.
 */
using UniRx;
using UnityEngine;


/// <summary>
/// 设置给设备屏幕朝下扣到手机然后： 校验触发节点 
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Setup, "设备朝下触发")]
public class MobileFaceDownSetup : MonoBehaviour, INodeSetup
{
    public void Setup(NodeController nc)
    {
        //Android屏幕朝下
        Observable.EveryUpdate()
            .Where(_ => Input.acceleration.z >= 0.8f && Input.acceleration.z <= 1f)
            .Take(1)
            .Subscribe(_ => { nc.CheckCompletion(); }).AddTo(this);
    }
}
