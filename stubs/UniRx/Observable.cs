// Stand-in for UniRx's Observable factories and operators (general work by System.Reactive, frame-bound work on the engine loop); not UniRx's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx.Triggers;
using UnityEngine;
using RxD = System.Reactive.Disposables;
using RxO = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // Frame- and time-bound sources: the engine's frames and simulated time, on its loop.
        public static IObservable<long> EveryUpdate() => RxO.Create<long>(o => { long n = 0; return FrameLoop.Instance.EachFrame(() => o.OnNext(n++)); });

        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => RxO.Create<long>(o =>
        {
            int n = 0;
            return FrameLoop.Instance.EachFrame(() => { if (++n < dueTimeFrameCount) return; o.OnNext(0); o.OnCompleted(); });
        });

        public static IObservable<long> Timer(TimeSpan dueTime) => RxO.Timer(dueTime, FrameLoop.Instance);
        public static IObservable<long> Interval(TimeSpan period) => RxO.Interval(period, FrameLoop.Instance);
        public static IObservable<T> Take<T>(this IObservable<T> source, TimeSpan duration) => RxO.Take(source, duration, FrameLoop.Instance);

        // Lets the first value through, then drops values until dueTime has passed.
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => RxO.Create<T>(o =>
        {
            var gate = new RxD.SerialDisposable();
            bool open = true;
            var sub = source.Subscribe(x =>
            {
                if (!open) return;
                open = false;
                gate.Disposable = FrameLoop.Instance.After(dueTime, () => open = true);
                o.OnNext(x);
            }, o.OnError, o.OnCompleted);
            return new RxD.CompositeDisposable(sub, gate);
        });

        // Emits the latest value once frameCount frames pass without a newer one.
        public static IObservable<T> ThrottleFrame<T>(this IObservable<T> source, int frameCount) => RxO.Create<T>(o =>
        {
            var timer = new RxD.SerialDisposable();
            T latest = default;
            bool has = false;
            var sub = source.Subscribe(x =>
            {
                latest = x;
                has = true;
                int n = 0;
                timer.Disposable = FrameLoop.Instance.EachFrame(() =>
                {
                    if (++n < frameCount) return;
                    has = false;
                    timer.Disposable = null;
                    o.OnNext(latest);
                });
            }, o.OnError, () => { timer.Disposable = null; if (has) o.OnNext(latest); o.OnCompleted(); });
            return new RxD.CompositeDisposable(sub, timer);
        });

        // Emits the current value, then each change seen once a frame; completes when a Unity owner is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class => RxO.Create<TProperty>(o =>
        {
            // A source that is not a Unity object is captured strongly here and never ends the
            // stream, whereas UniRx holds such a source through a WeakReference and completes once
            // it is collected. The frame-count type and fast destroy check that UniRx's version
            // accepts are not taken either.
            var owner = source as UnityEngine.Object;
            bool Gone() => !ReferenceEquals(owner, null) && owner == null;
            if (Gone()) { o.OnCompleted(); return RxD.Disposable.Empty; }
            var last = propertySelector(source);
            o.OnNext(last);
            return FrameLoop.Instance.EachFrame(() =>
            {
                if (Gone()) { o.OnCompleted(); return; }
                TProperty v;
                try { v = propertySelector(source); }
                catch (Exception e) { o.OnError(e); return; }
                if (EqualityComparer<TProperty>.Default.Equals(v, last)) return;
                last = v;
                o.OnNext(v);
            });
        });

        // Coroutines run on the hidden dispatcher's loop; disposing stops them.
        public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine) => RunCoroutine<Unit>((o, ct) => coroutine(ct), true);
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine) => RunCoroutine<T>((o, ct) => coroutine(o), false);

        /// <summary>
        /// The Unit form has no publishEveryYield flag as UniRx's does, so it emits a single Unit
        /// at the end and never one per yield.
        /// </summary>
        static IObservable<T> RunCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine, bool unitAtEnd) => RxO.Create<T>(o =>
        {
            var cts = new CancellationTokenSource();
            var runner = MainThreadDispatcher.Instance;
            var c = runner.StartCoroutine(Steps(coroutine(o, cts.Token), o, cts.Token, unitAtEnd));
            return RxD.Disposable.Create(() =>
            {
                cts.Cancel();
                if (runner != null) runner.StopCoroutine(c);
            });
        });

        static IEnumerator Steps<T>(IEnumerator e, IObserver<T> o, CancellationToken ct, bool unitAtEnd)
        {
            while (!ct.IsCancellationRequested)
            {
                bool more;
                try { more = e.MoveNext(); }
                // Only the wrapped form hands a throw to the observer; the observer form's throw goes to the coroutine runner.
                catch (Exception ex) when (unitAtEnd) { o.OnError(ex); yield break; }
                if (!more) break;
                yield return e.Current;
            }
            if (!unitAtEnd || ct.IsCancellationRequested) yield break;
            o.OnNext(default);
            o.OnCompleted();
        }

        // Combining sources.
        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources) => RxO.Zip(sources);
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) => RxO.Merge(new[] { first }.Concat(seconds));
        public static IObservable<T> Concat<T>(params IObservable<T>[] sources) => RxO.Concat(sources);
        public static IObservable<T> Empty<T>() => RxO.Empty<T>();

        // Completes with one Unit once every source has completed (at once when there are none); sources are taken on subscribe.
        public static IObservable<Unit> WhenAll(IEnumerable<IObservable<Unit>> sources) => RxO.Create<Unit>(o =>
        {
            var list = sources.ToList();
            if (list.Count == 0) { o.OnNext(Unit.Default); o.OnCompleted(); return RxD.Disposable.Empty; }
            int left = list.Count;
            var all = new RxD.CompositeDisposable();
            foreach (var s in list)
                all.Add(s.Subscribe(_ => { }, o.OnError, () => { if (--left == 0) { o.OnNext(Unit.Default); o.OnCompleted(); } }));
            return all;
        });

        // Plain operators, handed to System.Reactive.
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => RxO.Where(source, predicate);
        public static IObservable<TO> SelectMany<T, TO>(this IObservable<T> source, IObservable<TO> other) => RxO.SelectMany(source, other);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => RxO.Skip(source, count);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => RxO.Take(source, count);
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => RxO.AsObservable(source);
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => RxO.Select(source, _ => Unit.Default);
        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) => new Connectable<T>(RxO.Publish(source));
        /// <summary>
        /// Only connectables made by this Publish work here, because any other
        /// IConnectableObservable fails the cast with InvalidCastException; UniRx's RefCount takes
        /// any connectable.
        /// </summary>
        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) => RxO.RefCount(((Connectable<T>)source).Inner);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => RxO.Do(source, onNext);
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => RxO.Do(source, _ => { }, onCompleted);
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) => RxO.Do(source, _ => { }, onError);
        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) => RxO.Defer(() => { onSubscribe(); return source; });

        // Runs onCancel when the subscription is disposed before the source completed or failed.
        public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel) => RxO.Create<T>(o =>
        {
            bool done = false;
            var sub = source.Subscribe(o.OnNext, e => { done = true; o.OnError(e); }, () => { done = true; o.OnCompleted(); });
            return RxD.Disposable.Create(() => { sub.Dispose(); if (!done) onCancel(); });
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source) => ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => ObservableExtensions.Subscribe(source, onNext);

        // Lifetimes bound to Unity objects.
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable { container.Add(disposable); return disposable; }
        public static T AddTo<T>(this T disposable, Component owner) where T : IDisposable => disposable.AddTo(owner == null ? null : owner.gameObject);
        /// <summary>
        /// The disposal hangs on DestroyHooks rather than on an ObservableDestroyTrigger component,
        /// so, unlike UniRx's AddTo, nothing is added to the owner's GameObject.
        /// </summary>
        public static T AddTo<T>(this T disposable, GameObject owner) where T : IDisposable
        {
            if (owner == null) disposable.Dispose();
            else DestroyHooks.On(owner, disposable.Dispose);
            return disposable;
        }

        // Completes the stream when the owner's GameObject is destroyed (at once if it already is).
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component owner) => RxO.TakeUntil(source, RxO.Create<Unit>(o =>
        {
            Action fire = () => { o.OnNext(Unit.Default); o.OnCompleted(); };
            // As with AddTo, the destroy signal comes from DestroyHooks, where UniRx goes through
            // an ObservableDestroyTrigger component on the GameObject.
            if (owner != null) return DestroyHooks.On(owner.gameObject, fire);
            fire();
            return RxD.Disposable.Empty;
        }));

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component owner) => RxO.TakeUntil(source, owner.OnDisableAsObservable());
    }
}
