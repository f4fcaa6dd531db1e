/*
 * Tests a ClickOrderCheck's clicked names against include and exclude sets, matching by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Check, "04-密码相关/点击顺序/物体点击顺序包含检测")]
public class IncludeExcludeClickOrderCheck : MonoBehaviour, INodeCompletionCheck
{
    public ClickOrderCheck clickOrderCheck;
    public List<GameObject> IncludeGos;
    public List<GameObject> ExcludeGos;
    public bool NeedIncludeAll;
    public bool Check()
    {
        var includes = IncludeGos.Select(n => n.name);
        var excludes = ExcludeGos.Select(n => n.name);
        // Without NeedIncludeAll it passes if every click is included and none is excluded; in
        // both modes it also passes if no excluded name was clicked and every included name was.
        return (!NeedIncludeAll && clickOrderCheck.CurrentOrder.All(n => includes.Contains(n) && !excludes.Contains(n)))
            || (excludes.All(n => !clickOrderCheck.CurrentOrder.Contains(n)) && includes.All(n => clickOrderCheck.CurrentOrder.Contains(n)));
    }
}
