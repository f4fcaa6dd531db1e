/*
 * Runs the same check using activeInHierarchy, so an object counts as active only if it and all
 * its parents are active; each mismatch is logged before the result is returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 检测一组GameObject是否全部激活，适用于Activation Action
/// </summary>

[NodeAttribute(NodeAttribute.NodeType.Check, "01-物体状态检测")]
public class ActiveHierarchyChecktionCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<GameObject> ActiveGo;
    public List<GameObject> InactiveGo;

    public bool Check()
    {
        foreach (var go in ActiveGo)
        {
            if (!go.gameObject.activeInHierarchy)
                Debug.Log(go);
        }
        foreach (var go in InactiveGo)
        {
            if (go.gameObject.activeInHierarchy)
                Debug.Log(go);
        }

        // Empty lists pass trivially.
        return ActiveGo.All(n => n.activeInHierarchy) && InactiveGo.All(n => !n.activeInHierarchy);
    }
}
