/*
 * Listens for node signals on the shared message broker and asks its node to check completion when
 * three conditions hold: the signal's ID matches, its completion state is enabled by OnComplete or
 * OnIncomplete, and its type is listed.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 当ID匹配并且节点状态匹配后，发出触发信号
/// </summary>
[NodeAttribute(NodeAttribute.NodeType.Setup, "02-关联NC的ID触发")]
public class NodeControllerIDSetup : MonoBehaviour, INodeSetup
{
    public string ID;
    public bool OnComplete;
    public bool OnIncomplete;
    /// <summary>
    /// An empty list lets no signal through.
    /// </summary>
    public List<NodeController.NodeSignal.Type> FiredType;

    public void Setup(NodeController nc)
    {
        MessageBroker.Default.Receive<NodeController.NodeSignal>()
            .Where(n => n.Id == ID)
            .Where(n => n.IsComplete ? OnComplete : OnIncomplete)
            .Where(n => FiredType.Contains(n.SignalType))
            .Subscribe(_ =>
            {
                nc.CheckCompletion();
            })
            .AddTo(this);
    }
}
