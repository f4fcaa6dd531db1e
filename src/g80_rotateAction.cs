/*
 * Rotates tr in fixed steps of 360 / rotateCount degrees, one step per completion, wrapping after
 * a full turn.
 */
using DG.Tweening;
using UnityEngine;

/*控制04 60的旋转*/
public class g80_rotateAction : NodeCompleteAction
{

    public Transform tr;
    public int rotateCount = 4;
    public int nowAngle;
    public float time = 0.5f;

    private void Start()
    {
        // Start reduces the set step into range and applies it at once, so nowAngle 5 with
        // rotateCount 4 becomes step 1 at 90 degrees.
        nowAngle %= rotateCount;
        tr.localEulerAngles = new Vector3(0, 0, nowAngle * (360f / rotateCount));
    }

    public override void OnComplete()
    {
        nowAngle++;
        nowAngle %= rotateCount;
        tr.DOLocalRotate(new Vector3(0, 0, nowAngle * (360f / rotateCount)), time).OnKill(() =>
        {
            FinishActing = true;
        });
    }

}
