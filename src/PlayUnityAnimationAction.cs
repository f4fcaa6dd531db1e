/*
 * Plays anim on completion and reports finished without waiting for playback.
 */
using System;
using UniRx;
using UnityEngine;

public class PlayUnityAnimationAction : NodeCompleteAction
{
    public bool bPlayOnce;
    public Animation anim;

    public override void OnComplete()
    {
        anim.Play();

        if (bPlayOnce)
        {
            // After one clip length this disables the component; AddTo ends the timer along with
            // this object.
            Observable.Timer(TimeSpan.FromSeconds(anim.clip.length))
            .Subscribe(_ =>
            {
                anim.enabled = false;
            })
            .AddTo(this);
        }

        FinishActing = true;
    }
}
