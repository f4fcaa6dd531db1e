/*
 * Resolves card clicks against one selected card held in a static field shared by every caller. A
 * first click highlights a card. Clicking the same card again clears the selection. A second card
 * with an equal Value flips both cards to their backs. A different Value raises a failed level
 * result. The returned float is how long the caller waits before finishing. toCardBack and
 * toCardFace each flip a card in two stages: they squash one side's X scale to zero, swap which
 * side is active, then grow the other side.
 */
using DG.Tweening;
using UnityEngine;

public class g100_LianLianKan : MonoBehaviour
{
    public static g100_LLKAction nowSele;

    public static float onClick(g100_LLKAction card)
    {
        // A card already showing its back has been matched, so further clicks on it do nothing.
        if (card.CardBack.gameObject.activeSelf)
        {
            return 0;
        }

        if (nowSele)
        {
            if (nowSele == card)
            {
                card.Select.gameObject.SetActive(false);
                nowSele = null;
                return 0;
            }
            else if (nowSele.Value.Equals(card.Value))
            {
                Debug.LogError(card);
                toCardBack(card);
                toCardBack(nowSele);
                nowSele = null;
                // Both flips take 0.5 s to squash plus 0.5 s to grow, so the caller waits 1
                // second.
                return 1f;
            }
            else
            {
                // On a mismatch nowSele stays selected and highlighted, and the clicked card is
                // not selected.
                InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                { IsClear = false, ShowPosition = card.transform.position });
                return 0;
            }
        }
        else
        {
            card.Select.gameObject.SetActive(true);
            nowSele = card;
            return 0;
        }
    }

    public static void toCardBack(g100_LLKAction card)
    {
        // Scales are reset first, so the flip starts from a full face and a zero-width back
        // whatever state an earlier tween left.
        card.CardFace.localScale = new Vector3(1, 1, 1);
        card.CardBack.localScale = new Vector3(0, 1, 1);
        Sequence seq = DOTween.Sequence();
        seq.Append(card.CardFace.DOScale(new Vector3(0, 1, 1), 0.5f).SetEase(Ease.Linear));
        seq.AppendCallback(() =>
        {
            card.Select.gameObject.SetActive(false);
            card.CardFace.gameObject.SetActive(false);
            card.CardBack.gameObject.SetActive(true);
        });
        seq.Append(card.CardBack.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear));
    }

    public static void toCardFace(g100_LLKAction card)
    {
        card.CardFace.localScale = new Vector3(0, 1, 1);
        card.CardBack.localScale = new Vector3(1, 1, 1);
        Sequence seq = DOTween.Sequence();
        seq.Append(card.CardBack.DOScale(new Vector3(0, 1, 1), 0.5f).SetEase(Ease.Linear));
        seq.AppendCallback(() =>
        {
            card.Select.gameObject.SetActive(false);
            card.CardBack.gameObject.SetActive(false);
            card.CardFace.gameObject.SetActive(true);
        });
        seq.Append(card.CardFace.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear));
    }
}
