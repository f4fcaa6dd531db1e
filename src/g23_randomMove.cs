/*
 * Keeps picking a random point in a width by height box around the local origin and tweens there
 * in a straight line. The next move starts once the previous tween is killed.
 */
using DG.Tweening;
using UnityEngine;

public class g23_randomMove : MonoBehaviour
{
    public float speed = 0.5f;
    public float width = 720f;
    public float height = 300f;
    bool moveEnd = true;
    bool canMove = true;
    void Update()
    {
        if (moveEnd && canMove)
        {
            var targetPos = new Vector2(Random.Range(-width / 2, width / 2), Random.Range(-height/2, height / 2));
            // speed is seconds per unit, so 200 units at 0.5 takes 100 s.
            var duration = Vector2.Distance(transform.localPosition, targetPos) * speed;
            transform.DOLocalMove(targetPos, duration, true).SetEase(Ease.Linear).OnKill(() =>
            {
                moveEnd = true;
            });
            moveEnd = false;
        }
    }

    public void stopMove()
    {
        canMove = false;
        // Killing the tween runs OnKill and sets moveEnd, but with canMove false, no new move
        // starts.
        DOTween.Kill(transform);
    }
}
