/*
 * Adds frame time while the object is active and completes Nc once the total passes time.
 * hasChecked stops it from firing again. Disabling resets the elapsed time but not hasChecked, so
 * re-enabling does not fire again unless hasChecked is cleared.
 */
using UnityEngine;

public class countDownOnEnableSetUp : MonoBehaviour
{
    public float time;
    public NodeController Nc;

    private float nowTime;
    public bool hasChecked;
    void Update()
    {
        if (transform.gameObject.activeSelf && !hasChecked)
        {
            nowTime += Time.deltaTime;
            if (nowTime > time)
            {   
                Nc.CheckCompletion();
                hasChecked = true;

            }
        }
    }
    private void OnDisable()
    {
        nowTime = 0;
    }
}
