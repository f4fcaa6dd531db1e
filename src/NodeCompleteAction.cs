/*
 * Base for an action run on node completion. Its stream waits StartDelay seconds and calls
 * OnComplete. It then emits every frame until a subclass sets FinishActing, emits once more and
 * completes. Destroying the object ends the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;


public abstract class NodeCompleteAction : MonoBehaviour
{
    public float StartDelay;

    protected bool FinishActing;

    public abstract void OnComplete();

    private IEnumerator StartAction(IObserver<Unit> observer)
    {
        FinishActing = false;
        yield return new WaitForSeconds(StartDelay);

        OnComplete();
        while (!FinishActing)
        {
            observer.OnNext(Unit.Default);
            yield return null;
        }

        observer.OnNext(Unit.Default);
        observer.OnCompleted();
    }

    public IObservable<Unit> GetObservable()
    {
        return Observable.FromCoroutine<Unit>((observer) => StartAction(observer)).TakeUntilDestroy(this);
    }
}
