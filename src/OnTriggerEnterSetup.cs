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

        // Only the collider on tr counts; other colliders are only logged.
        if (tr == collision.transform)
        {
            TriggerEnterNc?.CheckCompletion();
            EnterEvent?.Invoke();
            // Set after the callbacks run, so a callback reading isEnter still sees the old value.
            isEnter = true;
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
            TriggerExitNc?.CheckCompletion();
            ExitEvent?.Invoke();
            isEnter = false;
        }
    }
}
