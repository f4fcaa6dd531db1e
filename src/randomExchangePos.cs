/*
 * Shuffles the world positions of the listed transforms among themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomExchangePos : NodeCompleteAction
{
    public List<Transform> transformList = new List<Transform>();
    public override void OnComplete()
    {
        var positions = new List<Vector3>();
        foreach (var item in transformList)
        {
            positions.Add(item.position);
        }

        var shuffledPositions = new List<Vector3>();
        foreach (var position in positions)
        {
            // Each position is inserted at a random index from 0 to the current count; the upper
            // end is included because the integer Random.Range excludes its max. For example, the
            // second position goes before or after the first with equal chance.
            shuffledPositions.Insert(Random.Range(0, shuffledPositions.Count + 1), position);
        }

        for (int i = 0; i < shuffledPositions.Count; i++)
        {
            transformList[i].position = shuffledPositions[i];
        }

        FinishActing = true;

    }
}
