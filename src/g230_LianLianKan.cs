using DG.Tweening;
using UnityEngine;

public class g230_LianLianKan : MonoBehaviour
{
    public static g230_LLKAction nowSele;

    /// <summary>
    /// Returns seconds to wait: 0.3 to lower a card, 0.6 for lift plus smoke on a match, and 1.2
    /// for lift, a 0.6 hold, and drop on a mismatch.
    /// </summary>
    public static float onClick(g230_LLKAction tr)
    {
        if (nowSele)
        {
            if (nowSele == tr)
            {
                tr.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                nowSele = null;
                return 0.3f;
            }
            else if (nowSele.Value.Equals(tr.Value))
            {
                tr.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack).OnKill(() =>
                {
                    tr.smoke.localScale = Vector3.zero;
                    nowSele.smoke.localScale = Vector3.zero;
                    tr.smoke.gameObject.SetActive(true);
                    nowSele.smoke.gameObject.SetActive(true);
                    tr.smoke.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnKill(() =>
                    {
                        tr.gameObject.SetActive(false);
                    });
                    nowSele.smoke.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnKill(() =>
                    {
                        nowSele.gameObject.SetActive(false);
                        // nowSele is cleared only after its smoke finishes, because the callbacks
                        // above still read it.
                        nowSele = null;
                    });
                });
                return 0.6f;
            }
            else
            {
                Sequence ss = DOTween.Sequence();
                ss.Append(tr.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack));
                ss.AppendCallback(() =>
                {
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                    { IsClear = false, ShowPosition = tr.transform.position });
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                    { IsClear = false, ShowPosition = nowSele.transform.position });
                });
                ss.AppendInterval(0.6f);
                ss.AppendCallback(() =>
                {
                    tr.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                    nowSele.transform.DOLocalMoveY(-50, 0.3f).SetRelative(true).SetEase(Ease.InBack);
                    // Cleared after the drop, because the earlier callbacks also reference
                    // nowSele.
                    nowSele = null;
                });
                return 1.2f;
            }
        }
        else
        {
            tr.transform.DOLocalMoveY(50, 0.3f).SetRelative(true).SetEase(Ease.OutBack);
            nowSele = tr;
            return 0;
        }
    }
}
