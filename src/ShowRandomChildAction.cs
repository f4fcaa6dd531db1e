/*
 * Hides every child of Parent and shows one child picked at random.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ShowRandomChildAction : NodeCompleteAction
{
    public Transform Parent;
    public override void OnComplete()
    {
        for (int i = 0; i < Parent.childCount; i++)
        {
            Parent.GetChild(i).gameObject.SetActive(false);
        }

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to
        // childCount - 1.
        Parent.GetChild(Random.Range(0, Parent.childCount)).gameObject.SetActive(true);
        FinishActing = true;
    }
}
