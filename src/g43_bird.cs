/*
 * Tracks the bird in a climbing game. FallOrAdsorb snaps the bird onto any branch child within 0.9
 * units. Otherwise it completes ncFall, unless a jump is running or the bird is near finishPoint.
 * Snapping sets the static jumpCount in g43_birdMoveAction so the next jump continues from that
 * branch.
 */
using DG.Tweening;
using Unity.Linq;
using UnityEngine;

public class g43_bird : MonoBehaviour
{
    public Transform bird; 
    public Transform branch;
    public Transform tree;
    public Transform finishPoint;
    public NodeController ncFall;

    float startX;
    float startY;

    public void Start()
    {
        startX = bird.localPosition.x;
        startY = bird.localPosition.y;
    }

    public void Adsorb(Transform branch)
    {
        // Each branch sits 160 units above the last, so the branch at sibling index 2 puts the
        // bird at startY + 480. The branch's x sign picks the right or left column.
        var y = startY + (branch.GetSiblingIndex() + 1) * 160 ;
        bird.localPosition = new Vector3(branch.localPosition.x > 0 ? 101.5f : -98.5f  ,y , bird.localPosition.z);

        if (y > 0)
        {
            // Above y 0 the tree shifts down to -y - 282, so a y of 200 moves it to -482.
            tree.DOLocalMoveY(-y - 282, 0.5f);
        }

        g43_birdMoveAction.jumpCount = branch.GetSiblingIndex() + 1;
    }

    public void FallOrAdsorb()
    {
        var isOnBranch = false;

        // Every branch in range is snapped to, so if two are close the last one wins.
        branch.gameObject.Children().ForEach(a =>
        {
            if (Vector2.Distance(a.transform.position,bird.position) < 0.9f)
            {
                isOnBranch = true;
                Adsorb(a.transform);
            }
        });

        if (!g43_birdMoveAction.isJumping && !isOnBranch && !(Vector2.Distance(bird.position, finishPoint.position) < 0.8f))
        {
            ncFall.CheckCompletion();
        }
    }
}
