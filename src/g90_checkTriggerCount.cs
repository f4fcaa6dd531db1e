/*
 * Passes when each item's current trigger overlap count equals the answer at the same index.
 */
using UnityEngine;

/*控制04 90 低保真第二关校验Trigger数量的*/
public class g90_checkTriggerCount : MonoBehaviour, INodeCompletionCheck
{
    public g90_triggerCount[] Items;
    public int[] answer;

    public bool Check()
    {
        // answer needs at least as many entries as Items.
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].Count != answer[i])
            {
                return false;
            }
        }
        return true;
    }

}
