/*
 * Counts how many colliders overlap this trigger, rising on enter and falling on exit.
 */
using UnityEngine;

public class g90_triggerCount : MonoBehaviour
{
    public int Count;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Count++;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        Count--;
    }
}
