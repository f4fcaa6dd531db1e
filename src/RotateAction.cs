/*
 * When the node completes, tweens Tr's local z rotation to angle over Time, using the set ease and
 * loops.
 */
using DG.Tweening;
using UnityEngine;

public class RotateAction : NodeCompleteAction
{
    public Transform Tr;
    public float angle;
    public float Time;
    public Ease ease;
    public int loops;
    public LoopType loopType;
    public RotateMode rotateMode;
    
    public override void OnComplete()
    {
        // Kills tweens already running on Tr first. FinishActing is set from OnKill, which runs
        // when the tween ends or is killed.
        Tr.DOKill();
        Tr.DOLocalRotate(new Vector3(0, 0, angle), Time,rotateMode)
            .SetLoops(loops, loopType).SetEase(ease).OnKill(() => FinishActing = true);
    }
}
