/*
 * Checks the toggled buttons in seles against three fixed index sets. An answer passes only if
 * exactly its listed indices are selected; the first mismatch flashes the wrong image and stops
 * the check. Answer1 and Answer2 clear all selections before completing their own node, while
 * Answer3 completes nc without clearing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class selectedBtnMgr : MonoBehaviour
{
    public List<selectedBtn> seles;
    public Image wrong;
    public NodeController an1;
    public NodeController an2;
    public NodeController nc;

    /// <summary>
    /// For example, selecting exactly buttons 0 and 10 and nothing else satisfies answer1.
    /// </summary>
    List<int> answer1 = new List<int>() { 0,10 };
    List<int> answer2 = new List<int>() { 7 };
    List<int> answer3 = new List<int>() { 2,3,8,11 };

    public void Answer1()
    {
        for (int i = 0; i < seles.Count; i++)
        {
            if (answer1.Contains(i))
            {
                if (!seles[i].state)
                {
                    ShowWrong();
                    return;
                }
            }
            else
            {
                if (seles[i].state)
                {
                    ShowWrong();
                    return;
                }
                // Completion is reached from the not-in-answer branch, so it fires only when the
                // last index of seles is outside the answer set.
                if(i == seles.Count - 1)
                {
                    ResetState();
                    an1.CheckCompletion();
                }
            }
        }
    }

    public void Answer2()
    {
        for (int i = 0; i < seles.Count; i++)
        {
            if (answer2.Contains(i))
            {
                if (!seles[i].state)
                {
                    ShowWrong();
                    return;
                }
            }
            else
            {
                if (seles[i].state)
                {
                    ShowWrong();
                    return;
                }
                if (i == seles.Count - 1)
                {
                    ResetState();
                    an2.CheckCompletion();
                }
            }
        }
    }

    public void Answer3()
    {
        for (int i = 0; i < seles.Count; i++)
        {
            if (answer3.Contains(i))
            {
                if (!seles[i].state)
                {
                    ShowWrong();
                    return;
                }
            }
            else
            {
                if (seles[i].state)
                {
                    ShowWrong();
                    return;
                }
                if (i == seles.Count - 1)
                {
                    Debug.Log("nc执行------------");
                    nc.CheckCompletion();
                }
            }
        }
    }

    bool isShow;
    void ShowWrong()
    {
        if (isShow)
            return;
        isShow = true;
        // Fades the wrong image to full over 0.5 seconds and back again. isShow blocks overlapping
        // flashes until the tween is killed, which by default happens when it completes.
        wrong.DOFade(1, 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).OnKill(() =>
        {
            isShow = false;
        });

    }

    /// <summary>
    /// Clears every button's state and hides its mark, so the next answer starts from nothing
    /// selected.
    /// </summary>
    void ResetState()
    {
        for (int i = 0; i < seles.Count; i++)
        {
            seles[i].state = false;
            seles[i].go.SetActive(false);
        }
    }
}
