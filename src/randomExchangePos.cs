using System.Collections.Generic;
using UnityEngine;

public class randomExchangePos : NodeCompleteAction
{
    public List<Transform> transformList = new List<Transform>();
    public override void OnComplete()
    {
        var car = new List<Vector3>();
        foreach (var item in transformList)
        {
            car.Add(item.position);
        }

        var newCar = new List<Vector3>();
        // Random inserts build a shuffled copy of the positions.
        foreach (var outSCore in car)
        {
            newCar.Insert(Random.Range(0, newCar.Count + 1), outSCore);
        }

        for (int i = 0; i < newCar.Count; i++)
        {
            // Every transform receives one of the positions it started with, and no position is
            // used twice.
            transformList[i].position = newCar[i];
        }

        FinishActing = true;

    }
}
