/*
 * On node completion, pauses the referenced DOTweenAnimation's tween and marks the action
 * finished.
 */
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 停止 DOTweenAnimation
/// </summary>
public class PauseDotweenAction : NodeCompleteAction
{
    public DOTweenAnimation animation;

    public override void OnComplete()
    {
        animation.tween.Pause();
        FinishActing = true;
    }
}
