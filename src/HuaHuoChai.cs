/*
 * Completes finishNode when a trigger named like EndPoint is entered within NeedTime seconds after
 * one named like StartPoint. Entering the start sets isStart and starts a DOTween timer that
 * clears it. The end counts only while isStart is still set.
 */
using UnityEngine;
using DG.Tweening;
public class HuaHuoChai : MonoBehaviour
{
    bool isStart = false;
    public float NeedTime = 0.5f;
    public NodeController finishNode;
    public GameObject StartPoint, EndPoint;
    Sequence timer;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matching is by name only, so any collider with the same name as StartPoint counts.
        if(collision.name== StartPoint.name)
        {
            isStart = true;
            // A new start restarts the time, so an earlier start's timer cannot end it.
            timer.Kill();
            timer = DOTween.Sequence().AppendInterval(NeedTime).AppendCallback(()=> {
                isStart = false;
            });
            return;
        }
        if (collision.name == EndPoint.name)
        {
            if(isStart)
            {
                finishNode.CheckCompletion();
            }
            return;
        }
    }
}
