// Stand-in for UnityEngine's 2D physics components (Collider2D, BoxCollider2D, Rigidbody2D, Collision2D; plain headless engine; not Unity's code).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        protected Collider2D() { Physics2D.Hook(); }
        public Rigidbody2D attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody2D>() : null;
        internal abstract Physics2D.Shape WorldShape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        // Axis-aligned world box around the four transformed corners (so rotation and scale count).
        internal override Physics2D.Shape WorldShape()
        {
            var t = transform; Vector2 h = size / 2, min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = t.TransformPoint(offset + new Vector2(i % 2 == 0 ? -h.x : h.x, i < 2 ? -h.y : h.y));
                min = Vector2.Min(min, p); max = Vector2.Max(max, p);
            }
            return new Physics2D.Shape { min = min, max = max };
        }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;
        public Rigidbody2D() { Physics2D.Hook(); }
    }

    // What a collision message receives: collider/rigidbody/gameObject are the other side's, otherCollider this side's.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => gameObject != null ? gameObject.transform : null;
    }
}
