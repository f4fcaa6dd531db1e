// Stand-in for UniRx's core types (Unit, subjects, reactive property and collection, MessageBroker); not UniRx's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Rx = System.Reactive.Subjects;
using RxD = System.Reactive.Disposables;

namespace UniRx
{
    public struct Unit { public static readonly Unit Default = new Unit(); }

    public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly Rx.Subject<T> inner = new Rx.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public class AsyncSubject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly Rx.AsyncSubject<T> inner = new Rx.AsyncSubject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public interface IConnectableObservable<T> : IObservable<T> { IDisposable Connect(); }

    sealed class Connectable<T> : IConnectableObservable<T>
    {
        internal readonly Rx.IConnectableObservable<T> Inner;
        public Connectable(Rx.IConnectableObservable<T> inner) { Inner = inner; }
        public IDisposable Connect() => Inner.Connect();
        public IDisposable Subscribe(IObserver<T> observer) => Inner.Subscribe(observer);
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly RxD.CompositeDisposable inner = new RxD.CompositeDisposable();
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Add(IDisposable item) => inner.Add(item);
        public bool Remove(IDisposable item) => inner.Remove(item);
        public void Clear() => inner.Clear();
        public void Dispose() => inner.Dispose();
        public bool Contains(IDisposable item) => inner.Contains(item);
        public void CopyTo(IDisposable[] array, int index) => inner.CopyTo(array, index);
        public IEnumerator<IDisposable> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // Emits its current value on subscribe, then each change to a different value.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        /// <summary>
        /// Subscribers here are never completed, as there is no Dispose; UniRx's ReactiveProperty
        /// is IDisposable and completes them when disposed.
        /// </summary>
        [NonSerialized] Rx.Subject<T> changed;
        Rx.Subject<T> Changed => changed ?? (changed = new Rx.Subject<T>());
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed?.OnNext(value);
            }
        }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return Changed.Subscribe(observer);
        }
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// Only a parameterless constructor here; UniRx's BoolReactiveProperty also has one taking an
    /// initial value.
    /// </summary>
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { }

    /// <summary>
    /// Empty in this stub: UniRx's add and remove events carry the item's Index and Value, and
    /// ReactiveCollection here raises them as default.
    /// </summary>
    public struct CollectionAddEvent<T> { }

    public struct CollectionRemoveEvent<T> { }

    /// <summary>
    /// Only adds and removes are observable here; UniRx's ReactiveCollection also reports replace,
    /// move, reset and count changes.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        readonly Rx.Subject<CollectionAddEvent<T>> added = new Rx.Subject<CollectionAddEvent<T>>();
        readonly Rx.Subject<CollectionRemoveEvent<T>> removed = new Rx.Subject<CollectionRemoveEvent<T>>();
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added.OnNext(default);
        }
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            removed.OnNext(default);
        }
        public IObservable<CollectionAddEvent<T>> ObserveAdd() => added.AsObservable();
        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => removed.AsObservable();
    }

    // Delivers each published message to the receivers of exactly its static type.
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();
        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            object s;
            lock (subjects) if (!subjects.TryGetValue(typeof(T), out s)) return;
            ((Rx.Subject<T>)s).OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            object s;
            lock (subjects) if (!subjects.TryGetValue(typeof(T), out s)) subjects[typeof(T)] = s = new Rx.Subject<T>();
            return ((Rx.Subject<T>)s).AsObservable();
        }
    }
}
