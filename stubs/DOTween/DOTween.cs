// Stand-in for DOTween's static entry, enums and eases (plain tweens on the stand-in engine's frame loop; not DOTween's code).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum DOTweenAnimationType { None, LocalMove, PunchScale }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum Ease { Unset, Linear, OutQuad, OutCubic, InOutQuart, InCirc, InBack, OutBack, InOutBounce }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static bool dead;
        static bool hooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked) { hooked = true; EngineHost.FrameWork += Update; }
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.DoKill(); continue; }
                dead = false;
                t.Tick(dt);
                if (dead) t.DoKill();
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new Tweener(null, () => new System.Numerics.Vector4(getter(), 0, 0, 0), v => setter(v.X), new System.Numerics.Vector4(endValue, 0, 0, 0), duration));

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) => To(() => startValue, setter, endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }
    }

    internal static class EaseMath
    {
        static readonly Dictionary<string, Func<float, float>> cache = new Dictionary<string, Func<float, float>>();

        internal static Func<float, float> Get(string name)
        {
            if (cache.TryGetValue(name, out var cached)) return cached;
            bool inOut = name.StartsWith("InOut"), outOnly = !inOut && name.StartsWith("Out");
            string curve = inOut ? name.Substring(5) : outOnly ? name.Substring(3) : name.StartsWith("In") ? name.Substring(2) : name;
            Func<float, float> easeIn = curve switch
            {
                "Linear" => t => t,
                "Quad" => t => t * t,
                "Cubic" => t => t * t * t,
                "Quart" => t => t * t * t * t,
                "Circ" => t => 1 - MathF.Sqrt(Math.Max(0, 1 - t * t)),
                "Back" => t => t * t * (2.70158f * t - 1.70158f),
                "Bounce" => t => 1 - OutBounce(1 - t),
                _ => null
            };
            if (easeIn == null) return cache[name] = Get("OutQuad");
            var ease = inOut ? (t => t < 0.5f ? easeIn(2 * t) / 2 : 1 - easeIn(2 - 2 * t) / 2) : outOnly ? (t => 1 - easeIn(1 - t)) : easeIn;
            return cache[name] = ease;
        }

        static float OutBounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1 / d) return k * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
            t -= 2.625f / d; return k * t * t + 0.984375f;
        }
    }
}
