/*
 * While the pointer is held on this object, samples its position every 0.1 seconds and estimates
 * speed and acceleration. After two samples with a strong speed-up it completes NC, provided NC's
 * object is active. Releasing the pointer stops the sampling and resets the speed-up count and
 * last speed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/* 抖动技能做了两次计数，先加速再减速都算一次*/
public class ShackSetup : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    public NodeController NC;

    private Vector3 towardPos;
    private Vector3 lastPos;
    private float lastSpeed = 0;

    private int AccelerationCount = 0;
    private int stopTimeCount = 0;

    public void OnPointerDown(PointerEventData eventData)
    {
        lastPos = transform.position;
        InvokeRepeating("getSpeed", 0, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        AccelerationCount = 0;
        lastPos = Vector3.zero;
        lastSpeed = 0;
        CancelInvoke("getSpeed");
    }

    void getSpeed()
    {
        towardPos = transform.position - lastPos;
        // Speed is the distance moved divided by Time.deltaTime × 20, and acceleration is the
        // change in speed divided by 0.1. Moving 0.5 units with deltaTime 0.02 gives speed 1.25,
        // and from a speed of 0 an acceleration of 12.5, which is below 25.
        var currentAcceleration = (towardPos.magnitude/ (Time.deltaTime * 20) - lastSpeed) / 0.1f;
        lastPos = transform.position;
        lastSpeed = towardPos.magnitude / (Time.deltaTime * 20);
        // Every second sample with exactly zero acceleration clears the speed-up count.
        // stopTimeCount itself is not cleared on release.
        if (currentAcceleration == 0)
        {
            stopTimeCount++;
            if (stopTimeCount >= 2)
            {
                stopTimeCount = 0;
                AccelerationCount = 0;
            }
        }
        
        if (currentAcceleration > 25)
        {
            AccelerationCount++;
        }

        if (AccelerationCount >= 2)
        {
            AccelerationCount = 0;
            
            // Completion is skipped while NC's GameObject is inactive, but the count is still
            // reset.
            if(NC.gameObject.activeSelf)
            {
                NC.CheckCompletion();
            }
        }
    }
}
