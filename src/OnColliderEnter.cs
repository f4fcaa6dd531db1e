/*
 * Forwards 2D collision enter and exit to UnityEvents. When bUseTarget is set, collisions with
 * anything other than transTarget are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnColliderEnter : MonoBehaviour
{
    [Header("指定物体进入触发")] public bool bUseTarget;
    public Transform transTarget;
    public UnityEvent onEnterEvent;
    public UnityEvent onExitEvent;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // collision.transform is the other object in the collision, not this one.
        if (bUseTarget && transTarget != collision.transform)
        {
            return;
        }
        
        onEnterEvent?.Invoke();
    }
    
    public void OnCollisionExit2D(Collision2D collision)
    {
        if (bUseTarget && transTarget != collision.transform)
        {
            return;
        }
        
        onExitEvent?.Invoke();
    }
}
