/*
 * Turns pointer clicks on a 2D box collider into an observable stream, reusing a UniRx click
 * trigger on its GameObject or attaching one.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

public static class ColliderExtension
{
    public static IObservable<PointerEventData> OnPointerClickAsObservable(this BoxCollider2D component)
    {
        // A destroyed or missing collider gives a stream that completes at once and never emits a
        // click.
        if (component == null || component.gameObject == null) return Observable.Empty<PointerEventData>();

        return GetOrAddComponent<ObservablePointerClickTrigger>(component.gameObject)
            .OnPointerClickAsObservable();
    }

    private static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        if (component == null)
            component = gameObject.AddComponent<T>();
        return component;
    }
}
