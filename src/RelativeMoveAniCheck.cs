/*
 * As a completion check, starts a relative local move of t by moveDis along Y or X over time and
 * returns true. While any instance's move is playing, the static flag makes Check return false.
 */
using UnityEngine;
using DG.Tweening;

public class RelativeMoveAniCheck : MonoBehaviour,INodeCompletionCheck
{
    public Transform t; 
    public bool isUpDown = true;
    public float moveDis;
    public float time;
    static bool isPlay;

    public bool Check()
    {
        if (isPlay)
            return !isPlay;
        isPlay = true;
        if(isUpDown)
            t.DOLocalMove(new Vector3(0,moveDis,0), time).SetRelative(true).onComplete += () => {
                isPlay = false; 
            };
        else
            t.DOLocalMove(new Vector3(moveDis, 0, 0), time).SetRelative(true).onComplete += () => { 
                isPlay = false; 
            };
        return isPlay;
    }
}
