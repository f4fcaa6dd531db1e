/*
 * On each enable, calls GetPayState, then one frame later hides every listed object when a second
 * call returns true and shows them all when it returns false.
 */
using System.Collections.Generic;
using UnityEngine;
using FensaRex;
using UnityEngine.UI;
using UniRx;

public class LorrofenStoreState : MonoBehaviour
{
    public List<GameObject> objects;
    bool temp;

    void OnEnable()
    {
        FensaRexController.GetPayState();
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            temp = FensaRexController.GetPayState();
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].SetActive(!temp);
            }
        });

    }

}
