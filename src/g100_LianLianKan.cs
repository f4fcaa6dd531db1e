using DG.Tweening;
using UnityEngine;

public class g100_LianLianKan : MonoBehaviour
{
    public static g100_LLKAction nowSele;

    /// <summary>
    /// Returns the number of seconds the caller should wait before finishing; a card already
    /// showing its back is ignored.
    /// </summary>
    public static float onClick(g100_LLKAction tr)
    {
        if (tr.CardBack.gameObject.activeSelf)
        {
            return 0;
        }

        if (nowSele)
        {
            // Tapping the selected card again deselects it.
            if (nowSele == tr)
            {
                tr.Select.gameObject.SetActive(false);
                nowSele = null;
                return 0;
            }
            else if (nowSele.Value.Equals(tr.Value))
            {
                Debug.LogError(tr);
                toCardBack(tr);
                toCardBack(nowSele);
                nowSele = null;
                return 1f;
            }
            else
            {
                InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                { IsClear = false, ShowPosition = tr.transform.position });
                return 0;
            }
        }
        else
        {
            tr.Select.gameObject.SetActive(true);
            nowSele = tr;
            return 0;
        }
    }

    /// <summary>
    /// Flips a card by squeezing its face to zero width, swapping which side is shown, then
    /// widening the back. Both scales are set first so a flip always starts from a full face and a
    /// hidden back.
    /// </summary>
    public static void toCardBack(g100_LLKAction tr)
    {
        tr.CardFace.localScale = new Vector3(1, 1, 1);
        tr.CardBack.localScale = new Vector3(0, 1, 1);
        Sequence ss = DOTween.Sequence();
        ss.Append(tr.CardFace.DOScale(new Vector3(0, 1, 1), 0.5f).SetEase(Ease.Linear));
        ss.AppendCallback(() =>
        {
            tr.Select.gameObject.SetActive(false);
            tr.CardFace.gameObject.SetActive(false);
            tr.CardBack.gameObject.SetActive(true);
        });
        ss.Append(tr.CardBack.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear));
    }

    /// <summary>
    /// Same flip in reverse, from back to face.
    /// </summary>
    public static void toCardFace(g100_LLKAction tr)
    {
        tr.CardFace.localScale = new Vector3(0, 1, 1);
        tr.CardBack.localScale = new Vector3(1, 1, 1);
        Sequence ss = DOTween.Sequence();
        ss.Append(tr.CardBack.DOScale(new Vector3(0, 1, 1), 0.5f).SetEase(Ease.Linear));
        ss.AppendCallback(() =>
        {
            tr.Select.gameObject.SetActive(false);
            tr.CardBack.gameObject.SetActive(false);
            tr.CardFace.gameObject.SetActive(true);
        });
        ss.Append(tr.CardFace.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear));
    }
}
