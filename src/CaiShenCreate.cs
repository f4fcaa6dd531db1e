/*
 * StartCreate spawns one item and reschedules itself after DuringTime, with this component as the
 * tween target, so StopCreate can kill the chain in one call. CreateLineBoom stops the chain and
 * clears this transform's children. After DuringTime it places the fourth ThingList entry at every
 * boomPosition, and after another DuringTime it restarts the chain. OnDestroy kills pending tweens
 * so no callback runs on a destroyed component.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Spawns a random ThingList item under this transform every DuringTime seconds while canCreate
/// stays true.
/// </summary>
public class CaiShenCreate : MonoBehaviour
{
    //红包，元宝，便便，炸弹
    public List<GameObject> ThingList;
    public float DuringTime = 3;
    bool canCreate = true;
    public List<Transform> boomPosition;
    public void StartCreate()
    {
        // Random.Range with ints excludes the maximum, so any index from 0 to Count-1 can be
        // drawn.
        int index = Random.Range(0, ThingList.Count);
        GameObject thing = Instantiate(ThingList[index], transform);
        thing.SetActive(true);
        thing.transform.localPosition = Vector3.zero;
        thing.transform.localScale = Vector3.zero;
        thing.transform.DOScale(Vector3.one, 0.5f);
        // The flag is checked after spawning, so a call made while canCreate is false still
        // creates one item and only skips rescheduling.
        if(canCreate)
        {
            DOTween.Sequence().AppendInterval(DuringTime).AppendCallback(() => { StartCreate(); }).SetTarget(this);
        }

    }
	public void StopCreate()
    {
        canCreate = false;
        // Drops every spawn still pending, from each chain and from a line boom.
        DOTween.Kill(this);
    }

	public void CreateLineBoom()
    {
        StopCreate();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount holds steady during the
            // loop and each child is visited once.
            Destroy(transform.GetChild(i).gameObject);
        }
        DOTween.Sequence().AppendInterval(DuringTime).AppendCallback(() => {
            for (int i = 0; i < boomPosition.Count; i++)
            {
                // Needs at least four ThingList entries. These items are parented to boomPosition
                // transforms, so a later line boom does not clear them.
                GameObject thing = Instantiate(ThingList[3], boomPosition[i]);
                thing.SetActive(true);
                thing.transform.localPosition = Vector3.zero;
                thing.transform.localScale = Vector3.zero;
                thing.transform.DOScale(Vector3.one, 0.5f);
            }
            DOTween.Sequence().AppendInterval(DuringTime).AppendCallback(() =>
            {
                // The flag is set back first, so the restarted StartCreate keeps rescheduling
                // itself.
                canCreate = true;
                StartCreate();
            }).SetTarget(this);
        }).SetTarget(this);
        
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
