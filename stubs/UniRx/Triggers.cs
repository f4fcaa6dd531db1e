// Stand-in for UniRx.Triggers and UniRx's UnityEvent/Button extensions: hidden trigger components on the stand-in engine; not UniRx's code.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RxD = System.Reactive.Disposables;
using RxO = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => RxO.Create<Unit>(o =>
        {
            UnityAction h = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(h);
            return RxD.Disposable.Create(() => button.onClick.RemoveListener(h));
        });
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// Each trigger here derives straight from MonoBehaviour, so none has the AwakeAsObservable,
    /// StartAsObservable or OnDestroyAsObservable that UniRx's ObservableTriggerBase gives every
    /// trigger.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        Subject<Unit> enable, disable;
        void OnEnable() => enable?.OnNext(Unit.Default);
        void OnDisable() => disable?.OnNext(Unit.Default);
        void OnDestroy() { enable?.OnCompleted(); disable?.OnCompleted(); }
        public IObservable<Unit> OnEnableAsObservable() => enable ?? (enable = new Subject<Unit>());
        public IObservable<Unit> OnDisableAsObservable() => disable ?? (disable = new Subject<Unit>());
    }

    public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        Subject<PointerEventData> events;
        void IPointerClickHandler.OnPointerClick(PointerEventData e) => events?.OnNext(e);
        void OnDestroy() => events?.OnCompleted();
        public IObservable<PointerEventData> OnPointerClickAsObservable() => events ?? (events = new Subject<PointerEventData>());
    }

    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        Subject<PointerEventData> events;
        void IPointerDownHandler.OnPointerDown(PointerEventData e) => events?.OnNext(e);
        void OnDestroy() => events?.OnCompleted();
        public IObservable<PointerEventData> OnPointerDownAsObservable() => events ?? (events = new Subject<PointerEventData>());
    }

    public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler
    {
        Subject<PointerEventData> events;
        void IPointerUpHandler.OnPointerUp(PointerEventData e) => events?.OnNext(e);
        void OnDestroy() => events?.OnCompleted();
        public IObservable<PointerEventData> OnPointerUpAsObservable() => events ?? (events = new Subject<PointerEventData>());
    }

    public class ObservablePointerExitTrigger : MonoBehaviour, IPointerExitHandler
    {
        Subject<PointerEventData> events;
        void IPointerExitHandler.OnPointerExit(PointerEventData e) => events?.OnNext(e);
        void OnDestroy() => events?.OnCompleted();
        public IObservable<PointerEventData> OnPointerExitAsObservable() => events ?? (events = new Subject<PointerEventData>());
    }

    public class ObservableDragTrigger : MonoBehaviour, IDragHandler
    {
        Subject<PointerEventData> events;
        void IDragHandler.OnDrag(PointerEventData e) => events?.OnNext(e);
        void OnDestroy() => events?.OnCompleted();
        public IObservable<PointerEventData> OnDragAsObservable() => events ?? (events = new Subject<PointerEventData>());
    }

    // A missing or destroyed owner gives an empty stream.
    public static class ObservableTriggerExtensions
    {
        static T Get<T>(GameObject go) where T : Component { var t = go.GetComponent<T>(); return t != null ? t : go.AddComponent<T>(); }
        static GameObject Of(Component c) => c == null ? null : c.gameObject;

        /// <summary>
        /// Only enable, disable, pointer and drag triggers exist here. UniRx's extensions also
        /// cover update, collision and many other callbacks, none of which are available.
        /// </summary>
        public static IObservable<Unit> OnEnableAsObservable(this GameObject go) => go == null ? RxO.Empty<Unit>() : Get<ObservableEnableTrigger>(go).OnEnableAsObservable();
        public static IObservable<Unit> OnDisableAsObservable(this GameObject go) => go == null ? RxO.Empty<Unit>() : Get<ObservableEnableTrigger>(go).OnDisableAsObservable();
        public static IObservable<Unit> OnDisableAsObservable(this Component c) => Of(c).OnDisableAsObservable();

        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component c) => c == null ? RxO.Empty<PointerEventData>() : Get<ObservablePointerClickTrigger>(c.gameObject).OnPointerClickAsObservable();
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component c) => c == null ? RxO.Empty<PointerEventData>() : Get<ObservablePointerDownTrigger>(c.gameObject).OnPointerDownAsObservable();
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component c) => c == null ? RxO.Empty<PointerEventData>() : Get<ObservablePointerUpTrigger>(c.gameObject).OnPointerUpAsObservable();
        public static IObservable<PointerEventData> OnPointerExitAsObservable(this Component c) => c == null ? RxO.Empty<PointerEventData>() : Get<ObservablePointerExitTrigger>(c.gameObject).OnPointerExitAsObservable();
        public static IObservable<PointerEventData> OnDragAsObservable(this Component c) => c == null ? RxO.Empty<PointerEventData>() : Get<ObservableDragTrigger>(c.gameObject).OnDragAsObservable();
    }
}
