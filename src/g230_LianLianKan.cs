/*
 * Matches pairs of cards through a static nowSele shared by every caller. A first click raises the
 * card 50 units, and clicking it again lowers it. An equal Value raises the second card, then
 * grows smoke on both cards before hiding them. A different Value raises the second card, reports
 * a failed result at both cards and lowers both. Each branch returns how many seconds its
 * animation takes, so the caller waits before finishing.
 */
using DG.Tweening;
using UnityEngine;

public class g230_LianLianKan : MonoBehaviour
{
    public static g230_LLKAction nowSele;

    public static float onClick(g230_LLKAction card)
    {
        if (nowSele)
        {
            if (nowSele == card)
            {
                card.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                nowSele = null;
                return 0.3f;
            }
            else if (nowSele.Value.Equals(card.Value))
            {
                card.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack).OnKill(() =>
                {
                    card.smoke.localScale = Vector3.zero;
                    nowSele.smoke.localScale = Vector3.zero;
                    card.smoke.gameObject.SetActive(true);
                    nowSele.smoke.gameObject.SetActive(true);
                    card.smoke.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnKill(() =>
                    {
                        card.gameObject.SetActive(false);
                    });
                    nowSele.smoke.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnKill(() =>
                    {
                        nowSele.gameObject.SetActive(false);
                        // nowSele is cleared only here, because the callbacks above still read it
                        // to reach the first card.
                        nowSele = null;
                    });
                });
                // This is the 0.3 s raise plus the 0.3 s smoke growth.
                return 0.6f;
            }
            else
            {
                Sequence seq = DOTween.Sequence();
                seq.Append(card.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack));
                seq.AppendCallback(() =>
                {
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                    { IsClear = false, ShowPosition = card.transform.position });
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                    { IsClear = false, ShowPosition = nowSele.transform.position });
                });
                seq.AppendInterval(0.6f);
                seq.AppendCallback(() =>
                {
                    card.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                    nowSele.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                    // nowSele is cleared after both cards start lowering, because the line above
                    // still needs it.
                    nowSele = null;
                });
                // This is the 0.3 s raise, the 0.6 s pause and the 0.3 s lowering.
                return 1.2f;
            }
        }
        else
        {
            card.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack);
            nowSele = card;
            return 0;
        }
    }
}
