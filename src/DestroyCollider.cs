/*
 * Destroys any object that first touches this object's 2D collider.
 */
using UnityEngine;

public class DestroyCollider : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(collision.gameObject);
    }
}
