// Stand-in for DOTween's Tween, Tweener, Sequence and their extension methods (plain engine-loop tweens; not DOTween's code).
using System;
using System.Collections.Generic;
using UnityEngine;
using V = System.Numerics.Vector4;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete, onKill, onStepComplete;
        internal float duration, delay, delayDone, fullPos;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Func<float, float> easeF;
        internal bool active = true, playing = true, backwards, started, complete, autoKill = true, relative;
        internal Sequence parent;

        internal Tween(Ease e) { SetEase(e); }
        internal void SetEase(Ease e) => easeF = EaseMath.Get(e.ToString());
        internal float Span => delay + duration * Math.Max(loops, 1);
        internal bool TargetGone => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void Render(int loopIdx, float pos);
        internal virtual void OnLoopStart() { }
        internal virtual void OnKilled() { }

        internal float Progress(int loopIdx, float pos)
        {
            float t = duration > 0 ? Math.Clamp(pos / duration, 0, 1) : 1;
            if (loopType == LoopType.Yoyo && (loopIdx & 1) == 1) t = 1 - t;
            return easeF(t);
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e); }
        }

        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            if (complete && !backwards) { playing = false; return; }
            if (!started)
            {
                if (delayDone < delay) { delayDone += dt; if (delayDone < delay) return; dt = delayDone - delay; }
                started = true;
                Startup();
            }
            Goto(backwards ? fullPos - dt : fullPos + dt);
        }

        internal void SeqGoto(float t)
        {
            float ct = t - delay;
            if (ct < 0) { if (started) Goto(0); return; }
            if (!started) { started = true; Startup(); }
            Goto(ct);
        }

        internal void Goto(float to)
        {
            float full = loops < 0 ? float.PositiveInfinity : duration * loops;
            to = Math.Clamp(to, 0, full);
            if (duration <= 0)
            {
                if (complete) return;
                Render(Math.Max(loops - 1, 0), 0);
                loop = Math.Max(loops, 1);
                Finish();
                return;
            }
            if (to >= fullPos)
            {
                int tl = loops >= 0 && to >= full ? loops : (int)(to / duration);
                while (loop < tl)
                {
                    Render(loop, duration);
                    loop++;
                    if (loops >= 0 && loop >= loops) { fullPos = full; Finish(); return; }
                    Call(onStepComplete);
                    if (!active) return;
                    OnLoopStart();
                }
                fullPos = to;
                Render(loop, to - loop * duration);
            }
            else
            {
                if (loops >= 0 && loop >= loops) loop = loops - 1;
                complete = false;
                int tl = (int)(to / duration);
                while (loop > tl) { Render(loop, 0); loop--; }
                fullPos = to;
                Render(loop, to - loop * duration);
                if (to <= 0) playing = false;
            }
        }

        void Finish()
        {
            complete = true;
            if (parent == null) playing = false;
            Call(onStepComplete);
            Call(onComplete);
            if (autoKill && parent == null) DoKill();
        }

        internal virtual void RewindQuiet() { fullPos = 0; loop = 0; complete = false; }

        internal void DoRewind() { RewindQuiet(); playing = false; started = false; delayDone = 0; }

        internal void DoComplete()
        {
            if (!active || complete || loops < 0) return;
            if (!started) { started = true; Startup(); }
            backwards = false;
            Goto(float.MaxValue);
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) DoComplete();
            DoKill();
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            playing = false;
            DOTween.tweens.Remove(this);
            OnKilled();
            Call(onKill);
        }
    }

    public class Tweener : Tween
    {
        internal Func<V> get;
        internal Action<V> set;
        internal V endArg, start, change;
        internal Func<float, V> shape;
        internal bool captured, snapping, shortRot;

        internal Tweener(object target, Func<V> get, Action<V> set, V end, float duration) : base(Ease.OutQuad)
        {
            this.target = target; this.get = get; this.set = set; endArg = end; this.duration = Math.Max(duration, 0);
        }

        internal override void Startup()
        {
            if (captured || TargetGone) return;
            captured = true;
            start = get();
            if (shape != null) return;
            change = relative ? endArg : endArg - start;
            if (shortRot && !relative) change = new V(Wrap(change.X), Wrap(change.Y), Wrap(change.Z), 0);
        }

        static float Wrap(float a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }

        internal override void Render(int loopIdx, float pos)
        {
            if (!captured) return;
            float e = Progress(loopIdx, pos);
            V v = shape != null ? start + shape(e) : start + change * e;
            Apply(v);
        }

        internal override void RewindQuiet() { base.RewindQuiet(); Render(0, 0); }

        void Apply(V v)
        {
            if (TargetGone) { DOTween.dead = true; return; }
            if (snapping) v = new V(MathF.Round(v.X), MathF.Round(v.Y), MathF.Round(v.Z), MathF.Round(v.W));
            try { set(v); }
            catch (Exception e) { DOTween.dead = true; Debug.LogWarning("DOTween: tween target failed, tween killed > " + e.Message); }
        }

        internal void SetFrom(bool rel)
        {
            if (TargetGone || started && captured) return;
            V cur = get();
            start = rel ? cur + endArg : endArg;
            change = cur - start;
            if (shortRot) change = new V(Wrap(change.X), Wrap(change.Y), Wrap(change.Z), 0);
            captured = true;
            relative = false;
            Apply(start);
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item { public float at; public Tween t; public TweenCallback cb; }
        readonly List<Item> items = new List<Item>();
        float inner = -1;

        internal Sequence() : base(Ease.Linear) { }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence AppendInterval(float interval) { if (Open()) duration += Math.Max(interval, 0); return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!Open() || t == null || !t.active || t.parent != null || t == this) return this;
            DOTween.tweens.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            Put(new Item { at = atPosition, t = t });
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }

        Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (Open() && callback != null) { Put(new Item { at = atPosition, cb = callback }); duration = Math.Max(duration, atPosition); }
            return this;
        }

        bool Open()
        {
            if (!started && active) return true;
            Debug.LogWarning("DOTween: a Sequence can only be built before it starts");
            return false;
        }

        void Put(Item it)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > it.at) i--;
            items.Insert(i, it);
        }

        internal override void Startup() { }

        internal override void Render(int loopIdx, float pos) => Move(duration * Progress(loopIdx, pos));

        void Move(float to)
        {
            float from = inner;
            inner = to;
            if (to >= from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    var it = items[i];
                    if (it.cb != null) { if (from < it.at && it.at <= to) Call(it.cb); }
                    else if (to >= it.at && from < it.at + it.t.Span) it.t.SeqGoto(to - it.at);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var it = items[i];
                    if (it.cb != null) { if (to < it.at && it.at <= from) Call(it.cb); }
                    else if (from > it.at && to < it.at + it.t.Span) it.t.SeqGoto(Math.Max(to - it.at, 0));
                }
            }
        }

        internal override void OnLoopStart() { if (loopType != LoopType.Yoyo) RewindInner(); }

        void RewindInner()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].t?.RewindQuiet();
            inner = -1;
        }

        internal override void RewindQuiet() { base.RewindQuiet(); RewindInner(); }

        internal override void OnKilled()
        {
            foreach (var it in items) if (it.t != null) { it.t.parent = null; it.t.DoKill(); }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t?.SetEase(ease); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started) t.relative = isRelative; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener { t?.SetFrom(isRelative); return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static void PlayForward(this Tween t) { if (t != null && t.active) { t.backwards = false; t.playing = true; } }
        public static void PlayBackwards(this Tween t) { if (t != null && t.active) { t.backwards = true; t.playing = true; } }
        /// <summary>
        /// includeDelay is ignored in this stub: DoRewind always resets the delay counter, so the
        /// delay plays again; in DOTween, passing false skips the delay.
        /// </summary>
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null && t.active) t.DoRewind(); }
        /// <summary>
        /// Here too includeDelay is ignored and the delay always replays; DOTween skips the delay
        /// when it is false, and its Restart can also take a new delay value.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true) { if (t != null && t.active) { t.DoRewind(); t.backwards = false; t.playing = true; } }
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
    }
}
