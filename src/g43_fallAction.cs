/*
 * Plays the bird's fall. It stops the bird and tree tweens, drops the bird to y -282 and shows a
 * failed result at this object's parent position. After 0.7 seconds it brings the tree back to y 0
 * and lets the bird take raycasts again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class g43_fallAction : NodeCompleteAction
{
    public g43_birdMoveAction bma;
    public override void OnComplete()
    {
        // Marked as jumping so FallOrAdsorb does not trigger another fall during this one.
        g43_birdMoveAction.isJumping = true;
        bma.birdHeight.GetComponent<Image>().raycastTarget = false;
        bma.birdHeight.DOKill();
        bma.treeHeight.DOKill();
        g43_birdMoveAction.jumpCount = 0;
        var seq = DOTween.Sequence();
        // The fall time grows with height: from moveY 718 the bird drops 1000 units in 1 second.
        seq.Append(bma.birdHeight.DOLocalMoveY(-282, (bma.moveY + 282)* 0.001f).SetEase(Ease.InCirc));
        seq.AppendCallback(() =>
        {
            InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult()
            {
                IsClear = false,
                ShowPosition = transform.parent.position
            });
        });
        seq.AppendInterval(0.7f);
        seq.Append(bma.treeHeight.DOLocalMoveY(0, (bma.moveY + 282)* 0.001f).SetEase(Ease.InOutQuart));
        seq.AppendCallback(() =>
        {
            g43_birdMoveAction.isJumping = false;
            bma.birdHeight.GetComponent<Image>().raycastTarget = true;
            FinishActing = true;
        });
    }
}
