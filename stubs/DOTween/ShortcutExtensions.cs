// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade...) on the stand-in engine (not DOTween's code).
using System;
using UnityEngine;
using UnityEngine.UI;
using V = System.Numerics.Vector4;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static V V3(Vector3 v) => new V(v.x, v.y, v.z, 0);
        static Vector3 P3(V v) => new Vector3(v.X, v.Y, v.Z);
        static V V1(float f) => new V(f, 0, 0, 0);
        static Tweener Make(object target, Func<V> getter, Action<V> setter, V end, float duration, bool snapping = false)
        {
            var t = DOTween.Add(new Tweener(target, getter, setter, end, duration));
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, () => V3(t.localPosition), v => t.localPosition = P3(v), V3(endValue), duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make(t, () => V1(t.localPosition.x), v => { var p = t.localPosition; p.x = v.X; t.localPosition = p; }, V1(endValue), duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make(t, () => V1(t.localPosition.y), v => { var p = t.localPosition; p.y = v.X; t.localPosition = p; }, V1(endValue), duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, () => V3(t.localScale), v => t.localScale = P3(v), V3(endValue), duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Make(t, () => V1(t.localScale.y), v => { var s = t.localScale; s.y = v.X; t.localScale = s; }, V1(endValue), duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) => Punch(t, 2, punch, duration, vibrato, elasticity);
        /// <summary>
        /// The randomness argument is ignored in this stub: each shake point takes independent
        /// uniform values within plus or minus strength on each axis, while DOTween uses randomness
        /// to vary the shake direction.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, 1, strength, duration, vibrato, fadeOut);
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Make(target, () => V1(target.color.a), v => { var c = target.color; c.a = v.X; target.color = c; }, V1(endValue), duration);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Make(target, () => V1(target.fillAmount), v => target.fillAmount = v.X, V1(Math.Clamp(endValue, 0, 1)), duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make(target, () => V1(target.alpha), v => target.alpha = v.X, V1(endValue), duration);
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Make(target, () => V1(target.color.a), v => { var c = target.color; c.a = v.X; target.color = c; }, V1(endValue), duration);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Make(target, () => V1(target.volume), v => target.volume = v.X, V1(Math.Clamp(endValue, 0, 1)), duration);

        static Tweener Rotate(Transform t, Vector3 end, float d)
        {
            var tw = Make(t, () => V3(t.localEulerAngles), v => t.localRotation = Quaternion.Euler(P3(v)), V3(end), d);
            tw.shortRot = true;
            return tw;
        }

        // kind: 0 localPosition, 1 local rotation (euler), 2 localScale
        static Tweener Offset(Transform t, int kind, float d, Func<float, V> shape)
        {
            Func<V> g = () => V3(kind == 0 ? t.localPosition : kind == 1 ? t.localEulerAngles : t.localScale);
            Action<V> s = v => { if (kind == 0) t.localPosition = P3(v); else if (kind == 1) t.localRotation = Quaternion.Euler(P3(v)); else t.localScale = P3(v); };
            var tw = Make(t, g, s, V.Zero, d);
            tw.shape = shape;
            return tw;
        }

        static Tweener Punch(Transform t, int kind, Vector3 punch, float d, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(vibrato * d));
            V p = V3(punch);
            return Offset(t, kind, d, e => { float k = (1 - e) * MathF.Sin(e * n * MathF.PI); return p * (k < 0 ? k * elasticity : k); });
        }

        static Tweener Shake(Transform t, int kind, Vector3 strength, float d, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * d));
            var pts = new V[n + 1];
            for (int i = 1; i < n; i++)
                pts[i] = new V(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f), 0) * (fadeOut ? 1 - (float)i / n : 1);
            return Offset(t, kind, d, e => { float x = Math.Clamp(e, 0, 1) * n; int i = Math.Min((int)x, n - 1); return V.Lerp(pts[i], pts[i + 1], x - i); });
        }
    }
}
