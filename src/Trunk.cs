/*
 * One trunk slot on the tree. Awake hides all icons under TrunkLeft, and UpdateTrunk shows the
 * icon and flags for the first gift only. Every button calls HangupManager_New.GetTreeGift and
 * then redraws, so trunkData must be set before UpdateTrunk or any click.
 */
using UniRx;
using UnityEngine;
using Unity.Linq;
using UnityEngine.UI;

public class Trunk : MonoBehaviour
{
    [SerializeField] Transform TrunkLeft;
    [SerializeField] Transform NewFlag1;
    [SerializeField] Transform NewFlag2;
    [SerializeField] Transform ExtraPassed1;
    [SerializeField] Transform ExtraPassed2;
    [SerializeField] Transform ExtraPassed3;

    [SerializeField] Button btnExtraLevel;
    [SerializeField] Button btnExtraLevelNew;
    [SerializeField] Button btnKey;
    [HideInInspector]
    public TrunkData trunkData;

    void Awake()
    {
        Observable.Merge(btnExtraLevel.OnClickAsObservable(), btnExtraLevelNew.OnClickAsObservable()).Subscribe(_ =>
        {
            HangupManager_New.GetTreeGift(trunkData);
            UpdateTrunk();
        }).AddTo(this);
        btnKey.OnClickAsObservable().Subscribe(_ =>
        {
            HangupManager_New.GetTreeGift(trunkData);
            UpdateTrunk();
        }).AddTo(this);
        TrunkLeft.gameObject.Children().ForEach(a =>
        {
            a.SetActive(false);
        });
    }
    public void UpdateTrunk()
    {
        // The GiftType's numeric value is used as the child index under TrunkLeft.
        TrunkLeft.GetChild((int)trunkData.gifts[0].giftType).gameObject.SetActive(true);
        // A trunkDataState value of 1 means this tree level's gift is new.
        bool bNew = HangupManager_New.trunkDataState[trunkData.TreeLevel] == 1;
        switch (trunkData.gifts[0].giftType)
        {
            case GiftType.ExtraLevel:
                NewFlag1.gameObject.SetActive(bNew);
                // The extra-level button shows only when the gift is not new, and the key button
                // below only when it is new.
                btnExtraLevel.gameObject.SetActive(!bNew);
                // Each mark shows when the matching extra level's state is 2.
                ExtraPassed1.gameObject.SetActive(HangupManager_New.ExtraLevelDataState[trunkData.gifts[0].nExtraTrunkIndex][0] == 2);
                ExtraPassed2.gameObject.SetActive(HangupManager_New.ExtraLevelDataState[trunkData.gifts[0].nExtraTrunkIndex][1] == 2);
                ExtraPassed3.gameObject.SetActive(HangupManager_New.ExtraLevelDataState[trunkData.gifts[0].nExtraTrunkIndex][2] == 2);
                break;
            case GiftType.Key:
                NewFlag2.gameObject.SetActive(bNew);
                btnKey.gameObject.SetActive(bNew);
                break;
            default:
                break;
        }
    }
}
