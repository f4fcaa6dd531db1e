/*
 * Compares the shared click counter with count. When isNotMax is set it passes at or above count;
 * otherwise it passes only below count. For example, a counter of 5 with count 3 passes only if
 * isNotMax is true.
 */
using UnityEngine;

public class ClickCountCheck : MonoBehaviour,INodeCompletionCheck
{
    public int count;
    public bool isNotMax;
    public bool Check()
    {
        if(ClickCountMgr.ins.count.Value>=count)
        {
            if (isNotMax)
                return true;
            else
                return false;
        }
        else
        {
            if (isNotMax)
                return false;
            else
                return true;
        }
    }

}
