// Stand-in for DOTween Pro's DOTweenAnimation component (tween set from asset fields; not DOTween's code).
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float delay, duration = 1;
        public bool autoPlay = true, autoKill = true;
        public Vector3 endValueV3;
        [System.NonSerialized] public Tween tween;

        void Awake() => CreateTween();

        void CreateTween()
        {
            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove: t = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.PunchScale: t = transform.DOPunchScale(endValueV3, duration); break;
            }
            if (t == null) return;
            tween = t;
            t.SetTarget(gameObject).SetDelay(delay).SetAutoKill(autoKill).OnKill(() => tween = null);
            if (!autoPlay) t.Pause();
        }

        public void DOPlay() => tween.Play();
        public void DOPause() => tween.Pause();
        public void DOPlayForward() => tween.PlayForward();
        public void DOPlayBackwards() => tween.PlayBackwards();
        public void DORewind() => tween.Rewind();
        /// <summary>
        /// The fromHere flag is ignored in this stub, which always calls Restart; DOTween Pro's
        /// version can first recreate the tween from the current values when fromHere is true.
        /// </summary>
        public void DORestart(bool fromHere = false) => tween.Restart();
        public void DOKill() { tween.Kill(); tween = null; }
    }
}
