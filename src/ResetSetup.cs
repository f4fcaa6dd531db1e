/*
 * Asks the node to check completion each time the game's reset event fires, until this component
 * is destroyed.
 */
using UniRx;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Setup, "重置触发")]
public class ResetSetup : MonoBehaviour, INodeSetup
{
    public void Setup(NodeController nc)
    {
        InGameEventsHandler.OnReset.Subscribe(_ =>
        {
            nc.CheckCompletion();
        }).AddTo(this);
    }
}
