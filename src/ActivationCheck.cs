/*
 * Reports whether every object in ActiveGo is itself active (activeSelf) and every object in
 * InactiveGo is inactive, and logs each one that fails, for use as a node completion check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 检测一组GameObject是否全部激活，适用于Activation Action
/// </summary>

[NodeAttribute(NodeAttribute.NodeType.Check, "01-物体状态检测")]
public class ActivationCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<GameObject> ActiveGo;
    public List<GameObject> InactiveGo;

    public bool Check()
    {
        foreach (var go in ActiveGo)
        {
            if (!go.gameObject.activeSelf)
                Debug.Log(go);
        }
        foreach (var go in InactiveGo)
        {
            if (go.gameObject.activeSelf)
                Debug.Log(go);
        }

        // All is true on an empty list, so an empty list sets no condition.
        return ActiveGo.All(n => n.activeSelf) && InactiveGo.All(n => !n.activeSelf);
    }
}
