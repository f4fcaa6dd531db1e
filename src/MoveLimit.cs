/*
 * Clamps this object's local position every frame into the box set by MinMaxX and MinMaxY; each
 * vector's x is the lower bound and y the upper bound, and z is left alone.
 */
using UnityEngine;

public class MoveLimit : MonoBehaviour
{
    public Vector2 MinMaxX;
    public Vector2 MinMaxY;

    private void Update()
    {
        // Each axis is checked against both bounds on its own, so with MinMaxX (-2, 3) a local x
        // of -5 becomes -2 and a local x of 4 becomes 3.
        if (transform.localPosition.x < MinMaxX.x)
        {
            Debug.Log(0);
            transform.localPosition = new Vector3( MinMaxX.x, transform.localPosition.y,
                transform.localPosition.z);
        }

        if (transform.localPosition.x > MinMaxX.y)
        {
            transform.localPosition = new Vector3(MinMaxX.y, transform.localPosition.y,
                transform.localPosition.z);
        }
        
        if (transform.localPosition.y < MinMaxY.x)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, MinMaxY.x,
                transform.localPosition.z);
        }

        if (transform.localPosition.y > MinMaxY.y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, MinMaxY.y,
                transform.localPosition.z);
        }
    }
}
