/*
 * Passes only while the current touch count equals touchCount exactly.
 */
using UnityEngine;

public class TouchCountCheck : MonoBehaviour, INodeCompletionCheck
{
    public int touchCount;

    public bool Check()
    {
        return Input.touchCount == touchCount;
    }
}
