/*
 * Watches 2D trigger contacts and reacts only to the transform tr. On enter it sets isEnter,
 * completes TriggerEnterNc and fires EnterEvent; on exit it clears isEnter and does the exit
 * counterparts. Other colliders are only logged, and only when logTrigger is on.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEnterSetup : MonoBehaviour
{
    public Transform tr;
    public NodeController TriggerEnterNc;
    public NodeController TriggerExitNc;
    public UnityEvent EnterEvent;
    public UnityEvent ExitEvent;
    public bool logTrigger;
    [HideInInspector]
    public bool isEnter;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (logTrigger)
        {
            Debug.Log("进入碰撞:" + collision.name);
        }

        // Compares the transform of the collider's own object, so a collider on a child of tr does
        // not match.
        if (tr == collision.transform)
        {
            // Set before the callbacks run, so a check reading isEnter sees this enter.
            isEnter = true;
            TriggerEnterNc?.CheckCompletion();
            EnterEvent?.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (logTrigger)
        {
            Debug.Log("退出碰撞:" + collision.name);
        }
        if (tr == collision.transform)
        {
            // Cleared before the exit callbacks, in the same order as on enter.
            isEnter = false;
            TriggerExitNc?.CheckCompletion();
            ExitEvent?.Invoke();
        }
    }
}
