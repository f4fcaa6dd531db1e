/*
 * Each frame, once the device tilts past minAngle, moves target along x in proportion to the tilt,
 * within minX and MaxX.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiltMobileMove : MonoBehaviour
{
    public Transform target;
    public float speed;
    public float minX;
    public float MaxX;
    public float minAngle;

    private void Awake()
    {
        if (target == null)
        {
            target = transform;
        }
    }

    private void Update()
    {
        // The bound is checked only on the side the device tilts toward, so tilting back inward is
        // never blocked.
        if (Input.acceleration.x < -minAngle && target.localPosition.x >= minX ||
            Input.acceleration.x > minAngle && target.localPosition.x <= MaxX)
        {
            target.position += new Vector3(Time.deltaTime * speed * Input.acceleration.x, 0, 0);
        }
    }
}
