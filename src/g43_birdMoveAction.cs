/*
 * Makes the bird jump up one branch, 160 units, and slide to the left or right column, then checks
 * whether the next branch is on the chosen side. A match raises the static jumpCount and scrolls
 * the tree. A mismatch, or running out of branches, resets jumpCount and completes FallNC after
 * the rise.
 */
using DG.Tweening;
using UnityEngine;


public class g43_birdMoveAction : NodeCompleteAction
{
    public Transform treeHeight;
    public Transform Branch;
    public Transform birdHeight;
    public LR Lr;
    public NodeController FallNC;
    public enum LR
    {
        left,right
    }

    /// <summary>
    /// Static, so this action, g43_bird and g43_fallAction share one jump count and one jumping
    /// flag.
    /// </summary>
    public static int jumpCount;
    public static bool isJumping;
    [HideInInspector] public float moveY;

    public override void OnComplete()
    {
        isJumping = true;

        var seq = DOTween.Sequence();
        moveY = birdHeight.localPosition.y + 160;

        seq.Append(birdHeight.DOLocalMoveY(moveY, 0.5f).SetEase(Ease.OutBack));

        if (birdHeight.localPosition.x != 101.5f && Lr == LR.right)
        {
            // The sideways move runs beside the sequence, not inside it, so nothing waits for it.
            birdHeight.DOLocalMoveX(101.5f , 0.5f).SetEase(Ease.Linear);
        }else if (birdHeight.localPosition.x != -98.5f && Lr == LR.left)
        {
            birdHeight.DOLocalMoveX(-98.5f , 0.5f).SetEase(Ease.Linear);
        }

        // This callback comes right after the rise, so FinishActing and isJumping are set before
        // any tree scroll appended later.
        seq.AppendCallback(() =>
        {
            isJumping = false;
            FinishActing = true;
        });

        //这里树木下移
        if (jumpCount < Branch.childCount)
        {
            // Branch children named L or R give the side of each branch; with jumpCount 2, the
            // third child must match Lr.
            if (Branch.GetChild(jumpCount).name.Equals("L") && Lr == LR.left ||
                Branch.GetChild(jumpCount).name.Equals("R") && Lr == LR.right)
            {
                if (moveY > 0)
                {
                    seq.Append(treeHeight.DOLocalMoveY(-moveY - 282, 0.5f));
                }

                jumpCount++;
            }
            else
            {
                jumpCount = 0;
                seq.AppendCallback(FallNC.CheckCompletion);
            }
        }
        else
        {
            jumpCount = 0;
            seq.AppendCallback(FallNC.CheckCompletion);
        }
    }
}
