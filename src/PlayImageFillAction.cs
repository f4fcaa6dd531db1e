/*
 * On completion, tweens img.fillAmount to fEndFillAmount over fDuration with the chosen ease, and
 * sets FinishActing at once rather than when the tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayImageFillAction : NodeCompleteAction
{
    public Image img;
    public float fEndFillAmount;
    public float fDuration;
    public Ease ease = Ease.OutQuad;

    public override void OnComplete()
    {
        DOTween.To(() => img.fillAmount, a => img.fillAmount = a, fEndFillAmount, fDuration)
            .SetEase(ease);

        FinishActing = true;
    }
}
