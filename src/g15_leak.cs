/*
 * On completion, shows the air object, stops Ball's tweens and shrinks Ball to 0.7. It hides the
 * air and finishes once the shrink ends.
 */
using DG.Tweening;
using UnityEngine;

public class g15_leak : NodeCompleteAction
{
    public Transform Ball;
    public Transform air;

    public override void OnComplete()
    {
        air.gameObject.SetActive(true);
        Ball.DOKill();
        // Duration equals how far X scale sits above 0.7, so a scale of 1.3 shrinks in 0.6 s.
        Ball.DOScale(new Vector2(0.7f, 0.7f), Ball.localScale.x - 0.7f).OnKill(() =>
        {
            air.gameObject.SetActive(false);
            FinishActing = true;
        });
    }
}
