/*
 * Waits, after Setup runs, for the first frame whose device tilt on the x axis falls between angle
 * and angleMax, then completes the node once.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;


public class MobilTiltOnXSetup : MonoBehaviour,INodeSetup
{
    public float angle = 0.3f;
    public float angleMax = 1;
    public void Setup(NodeController nc)
    {
        // Take(1) ends the stream after the first match, and AddTo ends it if this component is
        // destroyed.
        Observable
            .EveryUpdate()
            .Where(_ => (Input.acceleration.x >= angle&& Input.acceleration.x <= angleMax))
            .Take(1)
            .Subscribe(_ =>
            {
                nc.CheckCompletion();
            })
            .AddTo(this);
    }
}
