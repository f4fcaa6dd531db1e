/*
 * Reparents Item under Parent and tweens it to Parent's origin, then finishes the action. The
 * duration is the world distance multiplied by speed, so distance 3 at speed 0.5 takes 1.5 s.
 */
using DG.Tweening;
using UnityEngine;

public class g20_setParentAndMove : NodeCompleteAction
{
    public Transform Item;
    public Transform Parent;
    public float speed;
    public override void OnComplete()
    {
        Item.SetParent(Parent);
        Item.DOLocalMove(Vector3.zero, Vector2.Distance(Item.position, Parent.position) * speed).OnKill(() =>
        {
            FinishActing = true;
        });
    }
}
