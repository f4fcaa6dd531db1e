using UniRx;
using UnityEngine;

/// <summary>
/// 给 onTriggerEnter节点 加上 持续的触发节点
/// </summary>
public class OnTriggerEnterLastSetup : MonoBehaviour, INodeSetup
{
    public OnTriggerEnterSetup enterSetup;

    public void Setup(NodeController nc)
    {
        //更新检查持续检查是否有相关target 进入
        Observable.EveryUpdate().Where(_ => enterSetup.isEnter).Subscribe(_ =>
        {
            nc.CheckCompletion();
        }).AddTo(this);
    }
}
