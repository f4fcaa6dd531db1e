/*
 * Runs a memory card level. When a card is turned, TurnCard plays a two-step flip, then calls
 * CheckLink. CheckLink compares the card with the one stored by SetCurCard: if their names differ,
 * both are turned back; otherwise, once six faces named "正" are active, the level is reported
 * cleared. transStopTouch is shown while a flip runs, blocking taps.
 */
using System.Linq;
using DG.Tweening;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Lv6Card : MonoBehaviour
{
    public Transform cardRoot;
    public Transform transStopTouch;

    private Transform curCard;

    public void SetCurCard(Transform transCard)
    {
        // Counts the active faces named "正" under cardRoot. The card is stored only when that
        // count is even.
        var activeCards = cardRoot.gameObject.Descendants().Where(a => a.name == "正" && a.activeSelf).Count();
        
        if (activeCards % 2 == 0)
        {
            curCard = transCard;
        }
    }

    public void CheckLink(Transform transCard)
    {
        // 如果有预存卡牌且名称不同，则将两张牌都翻回去
        if (curCard != null && transCard.name != curCard.name)
        {
            // Turning a card back calls TurnCard again, which calls CheckLink after the flip.
            // curCard is already null by then, so that call only reaches the six-card check.
            TurnCard(transCard); // 翻回当前卡牌
            TurnCard(curCard); // 翻回之前预存的卡牌
            curCard = null; // 清除预存状态
        }
        else
        {
            // 检查是否所有6个卡牌都通过了
            var activeCards = cardRoot.gameObject.Descendants().Where(a => a.name == "正" && a.activeSelf).Count();
            if (activeCards == 6)
            {
                InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult()
                {
                    IsClear = true,
                    ShowPosition = this.transform.position
                });
            }
        }
    }

    public void TurnCard(Transform transCard)
    {
        transStopTouch.gameObject.SetActive(true);

        Image img = transCard.GetComponent<Image>();
        img.raycastTarget = false;

        // Whichever of children 0 and 1 is active now is the face being hidden. The other face
        // becomes visible.
        Transform transShown = transCard.GetChild(1).gameObject.activeSelf ? transCard.GetChild(1) : transCard.GetChild(0);
        Transform transHidden = transCard.GetChild(1).gameObject.activeSelf ? transCard.GetChild(0) : transCard.GetChild(1);
        transHidden.gameObject.SetActive(true);

        // Each half of the flip takes 0.25 s, so a full turn lasts 0.5 s.
        transShown.DOLocalRotate(new Vector3(0, 90, 0), 0.25f).SetRelative().SetEase(Ease.Linear)
            .onComplete += () =>
        {
            transShown.gameObject.SetActive(false);
            transHidden.DOLocalRotate(new Vector3(0, -90, 0), 0.25f).SetRelative().SetEase(Ease.Linear)
                .onComplete += () =>
            {
                // The card stays clickable only if the face now showing is child 1.
                img.raycastTarget = transHidden == transCard.GetChild(0) ? false : true;
                
                transStopTouch.gameObject.SetActive(false);

                // 检查是否有预存卡牌且两张牌名称相同
                CheckLink(transCard);
            };
        };
    }
}
