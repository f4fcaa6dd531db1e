// Stand-in for UnityEngine's Physics2D world step: bodies move by velocity, overlapping colliders get trigger/collision messages (plain headless engine; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal struct Shape { public Vector2 min, max; }

        // Keyed by instance ids: destroyed objects compare equal to each other under Unity's ==.
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

        static Physics2D() { EngineHost.PhysicsWork += Step; }
        internal static void Hook() { }

        static void Step()
        {
            var roots = EngineHost.Roots.ToArray();
            float dt = Time.deltaTime;
            foreach (var rb in roots.SelectMany(r => r.GetComponentsInChildren<Rigidbody2D>()))
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                // Bodies move by velocity alone, and velocity changes only by gravity, so
                // overlapping colliders pass through each other. Unity's solver instead separates
                // non-trigger contacts and changes their velocities.
                if (rb.velocity != Vector2.zero) rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var cols = roots.SelectMany(r => r.GetComponentsInChildren<Collider2D>()).Where(c => c.enabled)
                .Select(c => (c, s: c.WorldShape(), rb: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, sa, ra) = cols[i]; var (b, sb, rb) = cols[j];
                    if (a.gameObject == b.gameObject || ra != null && ra == rb || !Overlap(sa, sb)) continue;
                    if ((ra != null && !ra.simulated) || (rb != null && !rb.simulated)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger pair fires here even when neither side has a Rigidbody2D. In
                    // Unity, two colliders without one never interact.
                    if (!trigger && !(Dynamic(ra) || Dynamic(rb))) continue;
                    now[(Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()))] = (a, b, trigger);
                }

            var was = contacts;
            contacts = now;
            // Only Enter and Exit messages are sent. Unity also sends Stay messages on each step
            // while a contact lasts.
            foreach (var kv in was.Where(kv => !now.ContainsKey(kv.Key))) Send(kv.Value, "Exit2D");
            foreach (var kv in now.Where(kv => !was.ContainsKey(kv.Key)).ToList()) Send(kv.Value, "Enter2D");
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        static bool Overlap(Shape a, Shape b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        // Each side hears of the other on its collider's object and, if elsewhere, its rigidbody's object.
        // A side already destroyed hears nothing (an exit caused by disabling still reaches it).
        static void Send((Collider2D a, Collider2D b, bool trigger) p, string what)
        {
            foreach (var (me, other) in new[] { (p.a, p.b), (p.b, p.a) })
            {
                if (me.gameObject == null) continue;
                var rb = me.attachedRigidbody;
                object arg = p.trigger ? other : (object)new Collision2D { collider = other, otherCollider = me, rigidbody = other.gameObject != null ? other.attachedRigidbody : null };
                string msg = (p.trigger ? "OnTrigger" : "OnCollision") + what;
                me.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
                if (rb != null && rb.gameObject != me.gameObject) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
