/*
 * Holds saved unlock and equip state per element, and drives one dress cell of the dress panel. A
 * DressGrid takes its element name from the ElementDressGrid two parents up and looks it up in
 * HangupManager_New.dictElementDressData, so the cell must be nested that way and the name must be
 * in the dictionary. A click equips a free dress, or for an ad-locked dress plays a reward ad
 * whose callback unlocks it; the flags set by InitView and UpdateView decide the path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using FensaRex;
using Unity.Linq;

[Serializable]
public class ElementDressData
{
    public string elementName;
    public List<DressData> listDressData;
    public bool bElementUnlock;//是否解锁

    public ElementDressData()
    {
        listDressData = new List<DressData>();
    }
}

[Serializable]
public class DressData
{
    public bool bUnlock;//是否解锁
    public bool bUsing;//是否正在装备
    public bool bNew;//是否new
}

public class DressGrid : MonoBehaviour
{
    public GameObject goIsUsing;//正在装备
    public GameObject goLockFlag;//未解锁
    public GameObject goWatchVideoFlag;//看广告解锁
    public GameObject goNewFlag;//new标志
    public Image imgDressSprite;

    private Color clrLock = new Color(0f, 0, 0, 0.6666667f);
    private Color clrUnlock = new Color(1f, 1f, 1f);
    /// <summary>
    /// Resolved on every access, so moving the cell to another parent changes the element it reads.
    /// </summary>
    private string ElementName => transform.parent.parent.GetComponent<ElementDressGrid>().ElementName;
    private bool IsElementUnlock => HangupManager_New.dictElementDressData[ElementName].bElementUnlock;

    public void Awake()
    {
        this.gameObject.GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            // Equips only when no flag is shown: the element is unlocked, the dress is unlocked
            // and it is not already equipped.
            if (!(goIsUsing.activeSelf || goWatchVideoFlag.activeSelf || goLockFlag.activeSelf))
            {
                HangupManager_New.UseDress(ElementName, transform.GetSiblingIndex());
            }
            else if (goWatchVideoFlag.activeSelf)
            {
                // A notice is shown instead when incentive ads are off or ads are not included.
                if(!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂未开放～" });
                    return;
                }
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.skin))
                {
                    // The unlock callback is registered before ShowRewardAd is called; the cell's
                    // sibling index serves as the dress index.
                    LorroFenEventMgr.InvokeAdRewardEvent(() => HangupManager_New.UnlockDress(ElementName, transform.GetSiblingIndex()));
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.skin);
                }
                else
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
                }
            }
        }).AddTo(this);
    }

    public void InitView(DressDataSetting dressDataSetting)
    {
        goIsUsing.SetActive(dressDataSetting.bUsing && IsElementUnlock);
        goLockFlag.SetActive(!IsElementUnlock);
        goWatchVideoFlag.SetActive(IsElementUnlock && !dressDataSetting.bUnlock);
        goNewFlag.SetActive(false);

        imgDressSprite.sprite = dressDataSetting.sprite;
        // An element lock or an ad lock darkens the sprite with the semi-transparent black tint.
        imgDressSprite.color = goWatchVideoFlag.activeSelf || goLockFlag.activeSelf? clrLock: clrUnlock;
    }

    public void UpdateView(DressData dressData)
    {
        goIsUsing.SetActive(dressData.bUsing && IsElementUnlock);
        goLockFlag.SetActive(!IsElementUnlock);
        goWatchVideoFlag.SetActive(IsElementUnlock && !dressData.bUnlock);
        goNewFlag.SetActive(dressData.bNew);
        imgDressSprite.color = goWatchVideoFlag.activeSelf || goLockFlag.activeSelf? clrLock: clrUnlock;
    }

}
