/*
 * Passes only when no touch is currently on the screen.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Check, "无点击检测")]
public class NoTouchCheck : MonoBehaviour, INodeCompletionCheck
{
    public bool Check()
    {
        return Input.touchCount <= 0;
    }
}
