/*
 * When the node completes, flips the active state of both objects in every pair, so a shown Liang
 * hides and a hidden An shows, or the reverse. It then marks the action finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetFanXiangAction : NodeCompleteAction
{
    [System.Serializable]
    public class ObjPair
    {
        public GameObject Liang;
        public GameObject An;
    }
    public List<ObjPair> ObjPairList;
	public override void OnComplete()
    {
        foreach(var pair in ObjPairList)
        {
            pair.Liang.SetActive(!pair.Liang.activeSelf);
            pair.An.SetActive(!pair.An.activeSelf);
        }
        FinishActing = true;
	}
}
