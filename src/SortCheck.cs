/*
 * Records the order in which the player picks ordinal images and labels each one with a number
 * sprite for its place. The completion check passes only when that order matches Answer exactly.
 * ClearOrderList hides the labels and starts over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SortCheck : MonoBehaviour, INodeCompletionCheck
{
    public List<Image> Answer = new List<Image>();

    [HideInInspector] public List<Image> CurrentOrder = new List<Image>();
    public Sprite[] Numbers;

    public bool Check()
    {
        // The lengths must match first, so a partial pick fails even if its start is correct; two
        // empty lists pass.
        if (Answer.Count == CurrentOrder.Count)
        {
            for (int i = 0; i < Answer.Count; i++)
            {
                if (CurrentOrder[i] != Answer[i])
                {
                    return false;
                }
            }
            return true;
        }

        return false;
    }

    public void AddOrderList(Image ordinal)
    {
        // An image that is already visible counts as already picked and is ignored, so nothing is
        // added twice.
        if (ordinal.gameObject.activeSelf)
        {
            return;
        }

        ordinal.gameObject.SetActive(true);
        CurrentOrder.Add(ordinal);
        // The image's index in CurrentOrder picks its sprite, so the third pick shows Numbers[2].
        // A missing or null sprite only logs an error.
        if (CurrentOrder.IndexOf(ordinal) < Numbers.Length && Numbers[CurrentOrder.IndexOf(ordinal)])
        {
            ordinal.sprite = Numbers[CurrentOrder.IndexOf(ordinal)];
        }
        else
        {
            Debug.LogError("序号图片列表越界！");
        }
    }

    public void ClearOrderList()
    {
        for (int i = 0; i < CurrentOrder.Count; i++)
        {
            CurrentOrder[i].gameObject.SetActive(false);
        }

        CurrentOrder.Clear();
    }
}
