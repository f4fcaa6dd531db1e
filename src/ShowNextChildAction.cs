/*
 * Advances which child of parent is shown: it hides the first active child and shows the next one,
 * wrapping from the last child to the first.
 */
using UnityEngine;

public class ShowNextChildAction : NodeCompleteAction
{
    public Transform parent;
    public override void OnComplete()
    {
        // Stops at the first active child, so if several are active only that one is hidden. If
        // none is active, nothing changes.
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).gameObject.activeSelf)
            {
                if (i + 1 < parent.childCount && parent.GetChild(i+1))
                {
                    parent.GetChild(i).gameObject.SetActive(false);
                    parent.GetChild(i+1).gameObject.SetActive(true);
                    break;
                }
                else
                {
                    // With three children and child 2 active, child 2 is hidden and child 0 is
                    // shown.
                    parent.GetChild(i).gameObject.SetActive(false);
                    parent.GetChild(0).gameObject.SetActive(true);
                    break;
                }
            }
        }
        FinishActing = true;
    }
}
