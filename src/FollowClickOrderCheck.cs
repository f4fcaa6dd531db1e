/*
 * Passes while the clicks so far match the start of the correct order; e.g. after two clicks they
 * are compared with its first two names.
 */
using System.Linq;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Check, "04-密码相关/点击顺序/物体点击顺序中途检测")]
public class FollowClickOrderCheck : MonoBehaviour, INodeCompletionCheck
{
    public ClickOrderCheck clickOrderCheck;
    public bool Check()
    {
        return clickOrderCheck.CurrentOrder.SequenceEqual(clickOrderCheck.CorrectOrder.Select(n => n.name).Take(clickOrderCheck.CurrentOrder.Count));
    }
}
