/*
 * Every time seconds from Start, places a fly under flys at x 400 or -400 with a random y in
 * MinMaxY. It reuses pool's second child when one exists, and otherwise clones pool's first child
 * as a template.
 */
using UnityEngine;

public class g208_fly : MonoBehaviour
{
    public Transform pool;
    public Transform flys;
    public float time;
    public Vector2 MinMaxY;
    void Start()
    {
        InvokeRepeating(nameof(Create), 0, time);
    }

    private void Create()
    {
        Transform fly = null;
        if (pool.childCount >= 2)
        {
            fly = pool.GetChild(1);
            fly.SetParent(flys);
        }
        else
        {
            fly = Instantiate(pool.GetChild(0), flys);
        }
        fly.localPosition = new Vector3(Random.Range(0,2) == 0? 400:-400, Random.Range(MinMaxY.x, MinMaxY.y));
    }

    public void Stop()
    {
        CancelInvoke(nameof(Create));
    }
}
