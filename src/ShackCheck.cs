/*
 * Times the gap between pairs of trigger entries by Item. It completes NC when a pair falls
 * between minTime and maxTime seconds.
 */
using UnityEngine;

public class ShackCheck : MonoBehaviour
{
    public Transform Item;
    public float minTime;
    public float maxTime;
    public NodeController NC;
    public bool logTime;

    private int count = 0;
    private float time;
    private bool Timing;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform == Item)
        {
            count++;
            // Odd entries start the timer and even entries end it: entries at 0 s and 0.4 s give
            // time 0.4, which passes with min 0.3 and max 0.5.
            if (count%2 == 0)
            {
                if (logTime)
                {
                    Debug.Log(time);
                }
                if (time>= minTime && time<= maxTime)
                {
                    NC.CheckCompletion();
                }
                // The timer resets after every pair, whether or not the pair passed.
                time = 0;
                Timing = false;
            }
            else
            {
                Timing = true;
            }
        }
    }
    private void Update()
    {
        if(Timing)
        {
            time += Time.deltaTime;
        }
    }
}
