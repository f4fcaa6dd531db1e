using UnityEngine;

public class FollowMove : MonoBehaviour
{
    public Transform target;
    public float speed;
    bool canMove = true;
    /// <summary>
    /// Static, so a single setStopAll halts every FollowMove at once.
    /// </summary>
    public static bool stopAll;

    void Update()
    {
        //定义每帧需要的偏移量
        if (canMove && !stopAll)
        {
            var dis = Vector2.Distance(transform.position, target.position);
            // Within 0.05 it stops, so the divide by dis never reaches zero.
            if (dis > 0.05f)
            {
                var diff = transform.position - target.position;
                // Moves a fixed world distance of speed * deltaTime toward the target each frame,
                // landing on it when that step is longer than dis.
                // Example: dis 2, speed 4, dt 0.01 scales diff by 0.98, so it closes 0.04.
                transform.position = target.position + diff * Mathf.Max(0, 1 - speed * Time.deltaTime / dis);
            }
        }
    }
    private void OnEnable()
    {
        canMove = true;
    }

    public void setStopAll(bool set)
    {
        stopAll = set;
    }

    public void setCanMove(bool set)
    {
        canMove = set;
    }

}
