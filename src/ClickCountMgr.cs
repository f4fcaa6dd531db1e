/*
 * Holds the shared click counter as a reactive int and logs every value it takes. Start sets the
 * static ins, so callers need this Start to have run first. ExecuteEvents fires events only when
 * the counter equals the argument exactly.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;

public class ClickCountMgr : MonoBehaviour
{
    public static ClickCountMgr ins;
    public UnityEvent events;
    [HideInInspector]
    public IntReactiveProperty count = new IntReactiveProperty(0);

    private void Start()
    {
        ins = this;
        count.Subscribe(_ => {
            Debug.Log(count.Value);
        });
    }

    public void ExecuteEvents(int count)
    {
        if (this.count.Value == count)
        {
            events.Invoke();
        }
    }

}
