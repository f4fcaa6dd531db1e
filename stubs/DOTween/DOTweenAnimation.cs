// Stand-in for DOTween Pro's DOTweenAnimation component (tween set from asset fields; not DOTween's code).
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public float delay, duration = 1;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative, isFrom, autoPlay = true, autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1;
        public bool optionalBool0;
        public RotateMode optionalRotationMode;
        [System.NonSerialized] public Tween tween;

        void Awake() => CreateTween();

        void CreateTween()
        {
            var tr = target as Transform ?? transform;
            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: t = tr.DOMove(endValueV3, duration, optionalBool0); break;
                case DOTweenAnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration, optionalBool0); break;
                case DOTweenAnimationType.Rotate: t = ShortcutExtensions.Rotate(tr, false, endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.LocalRotate: t = ShortcutExtensions.Rotate(tr, true, endValueV3, duration, optionalRotationMode); break;
                case DOTweenAnimationType.Scale: t = tr.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.PunchPosition: case DOTweenAnimationType.PunchRotation: case DOTweenAnimationType.PunchScale:
                    t = ShortcutExtensions.Punch(tr, animationType - DOTweenAnimationType.PunchPosition, endValueV3, duration, optionalInt0, optionalFloat0); break;
                case DOTweenAnimationType.ShakePosition: case DOTweenAnimationType.ShakeRotation: case DOTweenAnimationType.ShakeScale:
                    t = ShortcutExtensions.Shake(tr, animationType - DOTweenAnimationType.ShakePosition, endValueV3, duration, optionalInt0, optionalBool0); break;
                case DOTweenAnimationType.Fade:
                    var img = target as Image ?? GetComponent<Image>();
                    var cg = target as CanvasGroup ?? GetComponent<CanvasGroup>();
                    var sr = target as SpriteRenderer ?? GetComponent<SpriteRenderer>();
                    t = img != null ? img.DOFade(endValueFloat, duration) : cg != null ? cg.DOFade(endValueFloat, duration) : sr != null ? sr.DOFade(endValueFloat, duration) : null;
                    break;
                case DOTweenAnimationType.FillAmount:
                    var fi = target as Image ?? GetComponent<Image>();
                    if (fi != null) t = fi.DOFillAmount(endValueFloat, duration);
                    break;
            }
            if (t == null) return;
            tween = t;
            t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).OnKill(() => tween = null);
            t.SetEase(easeType);
            if (isFrom) t.From(isRelative); else t.SetRelative(isRelative);
            if (!autoPlay) t.Pause();
        }

        public void DOPlay() => tween.Play();
        public void DOPause() => tween.Pause();
        public void DOPlayForward() => tween.PlayForward();
        public void DOPlayBackwards() => tween.PlayBackwards();
        public void DORewind() => tween.Rewind();
        public void DORestart(bool fromHere = false) => tween.Restart();
        public void DOKill() { tween.Kill(); tween = null; }
    }
}
