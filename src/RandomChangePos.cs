/*
 * Shuffles the positions of transTargets among themselves, either on Start when ChangeInStart is
 * set or whenever Change is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomChangePos : MonoBehaviour
{
    public List<Transform> transTargets;

    public bool ChangeInStart = true;

    private void Start()
    {
        if (ChangeInStart) Change();
    }

    public void Change()
    {
        //记录位置
        var posOld = transTargets.Select(a => a.position).ToArray();

        //新序列
        var transNews = new List<Transform>();
        // Integer Random.Range excludes its max, so Count + 1 lets each item also land at the end.
        foreach (var trans in transTargets)
            transNews.Insert(Random.Range(0, transNews.Count + 1), trans);

        //赋予位置
        for (int i = 0; i < transNews.Count; i++)
            transNews[i].position = posOld[i];
    }
}
