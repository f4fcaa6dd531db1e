/*
 * Each Check adds one to NowCount and passes from the Count-th call on.
 */
using UnityEngine;

public class CountCheck : MonoBehaviour, INodeCompletionCheck
{
    public int Count;
    [HideInInspector]
    public int NowCount = 0;
    public bool Check()
    {
        NowCount++;
        return NowCount >= Count;
    }
}
