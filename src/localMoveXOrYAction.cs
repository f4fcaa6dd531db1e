/*
 * Tweens transTarget's local x, or local y when moveY is set, to moveTo, or by moveTo when
 * isRelative is set. When the tween is killed it invokes onComplted and finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class localMoveXOrYAction : NodeCompleteAction
{
    public Transform transTarget;
    public bool moveY;
    public float fDuration;
    public float moveTo;
    public Ease ease;
    public bool isRelative;
    public UnityEvent onComplted;

    public override void OnComplete()
    {
        if (!moveY)
        {
            // OnKill runs when the tween completes and also when something else kills it early, so
            // onComplted fires in both cases.
            transTarget.DOLocalMoveX(moveTo, fDuration).SetEase(ease).SetRelative(isRelative).OnKill(() =>
            {
                onComplted?.Invoke();
                FinishActing = true;
            });
        }
        else
        {
            transTarget.DOLocalMoveY(moveTo, fDuration).SetEase(ease).SetRelative(isRelative).OnKill(() =>
            {
                onComplted?.Invoke();
                FinishActing = true;
            });
        }
    }
}
