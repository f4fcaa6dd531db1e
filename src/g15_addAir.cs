/*
 * On completion, tweens the ball 0.3 larger on X and Y over one second, then finishes the action.
 */
using DG.Tweening;
using UnityEngine;

public class g15_addAir : NodeCompleteAction
{
    public Transform ball;

    public override void OnComplete()
    {
        ball.DOScale(ball.localScale + new Vector3(0.3f, 0.3f), 1).OnKill(() =>
        {
            FinishActing = true;
        });
    }
}
