/*
 * Samples transTarget's speed every frame from Awake onward and passes when it lies within
 * minVelocity to maxVelocity inclusive.
 */
using UniRx;
using UnityEngine;

public class VelocityCheck : MonoBehaviour, INodeCompletionCheck
{
    public Transform transTarget;
    public float minVelocity;
    public float maxVelocity;

    private float fCurVelocity;

    public void Awake()
    {
        fCurVelocity = 0;
        Vector3 vecLastPos = transTarget.position;

        Observable.EveryUpdate()
        .Subscribe(_ =>
        {
            // The speed is in units per second: moving 0.1 units in a 0.02 s frame gives 5.
            fCurVelocity = (vecLastPos - transTarget.position).magnitude / Time.deltaTime;
            vecLastPos = transTarget.position;
        })
        .AddTo(this);
    }

    public bool Check()
    {
        return fCurVelocity >= minVelocity && fCurVelocity <= maxVelocity;
    }
}
