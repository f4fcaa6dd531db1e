// Stand-in for UniRx's main-thread scheduler and dispatcher: frame-bound work on the stand-in engine's loop; not UniRx's code.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;
using RxD = System.Reactive.Disposables;

namespace UniRx
{
    // Runs timed work on the engine's simulated time and per-frame work once a frame, both from EngineHost.FrameWork.
    sealed class FrameLoop : IScheduler
    {
        internal static readonly FrameLoop Instance = new FrameLoop();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly List<Job> timed = new List<Job>(), frames = new List<Job>();
        double seconds;
        long seq;

        sealed class Job : IDisposable
        {
            internal DateTimeOffset Due;
            internal long Seq;
            internal Action Run;
            internal bool Off;
            internal int Frame;
            internal IDisposable Inner;
            public void Dispose() { Off = true; Inner?.Dispose(); }
        }

        FrameLoop() { EngineHost.FrameWork += Tick; }

        /// <summary>
        /// Now is simulated time counted from the start of 2000 and advanced by each frame's delta
        /// time. UniRx's main-thread scheduler reports the wall clock through DateTimeOffset.UtcNow
        /// instead.
        /// </summary>
        public DateTimeOffset Now => Epoch + TimeSpan.FromTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond));

        Job Add(List<Job> list, DateTimeOffset due, Action run)
        {
            var j = new Job { Due = due, Run = run, Frame = Time.frameCount };
            lock (this) { j.Seq = seq++; list.Add(j); }
            return j;
        }

        internal IDisposable After(TimeSpan t, Action a) => Add(timed, Now + t, a);

        // Runs a from the frame after this one on, each frame until disposed.
        internal IDisposable EachFrame(Action a) => Add(frames, default, a);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, Now, action);
        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) => Schedule(state, Now + dueTime, action);
        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            Job j = null;
            j = Add(timed, dueTime, () =>
            {
                var d = action(this, state);
                if (j.Off) d?.Dispose(); else j.Inner = d;
            });
            return j;
        }

        static void Run(Job j)
        {
            try { j.Run(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Tick()
        {
            seconds += Time.deltaTime;
            Job[] each;
            lock (this) { frames.RemoveAll(j => j.Off); each = frames.FindAll(j => j.Frame < Time.frameCount).ToArray(); }
            foreach (var j in each) if (!j.Off) Run(j);
            while (true)
            {
                Job next = null;
                lock (this)
                {
                    timed.RemoveAll(j => j.Off);
                    foreach (var j in timed)
                        if (j.Due <= Now && (next == null || j.Due < next.Due || j.Due == next.Due && j.Seq < next.Seq)) next = j;
                    if (next == null) break;
                    timed.Remove(next);
                }
                Run(next);
            }
        }
    }

    // The hidden object whose coroutines carry FromCoroutine's work; kept across scene loads.
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        /// <summary>
        /// This dispatcher only hosts coroutines. UniRx's own MainThreadDispatcher also has static
        /// Post and Send for queuing work onto the main thread, which this one lacks.
        /// </summary>
        static MainThreadDispatcher instance;

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }
    }

    // Calls registered actions when their GameObject is really destroyed.
    static class DestroyHooks
    {
        static readonly Dictionary<GameObject, List<Action>> map = new Dictionary<GameObject, List<Action>>(ReferenceEqualityComparer.Instance);

        static DestroyHooks()
        {
            EngineHost.ObjectDestroyed += go =>
            {
                List<Action> l;
                lock (map) if (!map.Remove(go, out l)) return;
                foreach (var a in l.ToArray()) a();
            };
        }

        internal static IDisposable On(GameObject go, Action a)
        {
            lock (map)
            {
                if (!map.TryGetValue(go, out var l)) map[go] = l = new List<Action>();
                l.Add(a);
            }
            return RxD.Disposable.Create(() => { lock (map) if (map.TryGetValue(go, out var l)) l.Remove(a); });
        }
    }
}
