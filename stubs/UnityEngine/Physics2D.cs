// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Colliders are tested as world-space axis-aligned boxes around the object's position, scaled by localScale.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual void LocalBounds(out Vector2 min, out Vector2 max) { min = max = new Vector2(0f, 0f); }

        internal void WorldBounds(out Vector2 min, out Vector2 max)
        {
            Vector2 lmin, lmax;
            LocalBounds(out lmin, out lmax);
            var p = transform.position;
            var s = transform.localScale;
            float x0 = lmin.x * s.x, x1 = lmax.x * s.x, y0 = lmin.y * s.y, y1 = lmax.y * s.y;
            min = new Vector2(p.x + Math.Min(x0, x1), p.y + Math.Min(y0, y1));
            max = new Vector2(p.x + Math.Max(x0, x1), p.y + Math.Max(y0, y1));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// A circle is tested as its bounding square, so two circles whose squares overlap only at
        /// the corners count as touching, unlike Unity.
        /// </summary>
        internal override void LocalBounds(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(-radius, -radius);
            max = new Vector2(radius, radius);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override void LocalBounds(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(-size.x / 2f, -size.y / 2f);
            max = new Vector2(size.x / 2f, size.y / 2f);
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override void LocalBounds(out Vector2 min, out Vector2 max)
        {
            min = max = new Vector2(0f, 0f);
            if (points == null || points.Length == 0) return;
            min = max = points[0];
            foreach (var p in points)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity, drag or mass acts on this velocity, whereas a default Unity body falls under
        /// gravity.
        /// </summary>
        public Vector2 velocity { get; set; }

        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and frame time, unlike Unity, where a
        /// force changes velocity by force over mass for each physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity = new Vector2(velocity.x + force.x, velocity.y + force.y); }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
        public readonly Vector2 point;
        public readonly Vector2 normal;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other, ContactPoint2D contact) { gameObject = other; contacts = new[] { contact }; }
        public readonly GameObject gameObject;
        public readonly ContactPoint2D[] contacts;
    }

    internal static class Physics2D
    {
        // A collider's world box, and whether its object has a body.
        struct Box
        {
            internal Collider2D c;
            internal Vector2 min, max;
            internal bool body;
        }

        // A pair that started to touch this frame.
        struct Contact
        {
            internal Collider2D a, b;
            internal Vector2 point, normal;
        }

        static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset() { touching.Clear(); }

        // Bodies move by velocity; pairs that start to overlap this frame get their enter messages.
        internal static void Step(List<Component> components)
        {
            float dt = Time.deltaTime;
            var colliders = new List<Box>();
            foreach (var c in components)
            {
                var rb = c as Rigidbody2D;
                if ((object)rb != null && rb.Live)
                {
                    var p = rb.transform.position;
                    rb.transform.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z);
                }
            }
            foreach (var c in components)
            {
                var col = c as Collider2D;
                if ((object)col != null && col.enabled && col.Live)
                {
                    var box = new Box { c = col, body = (object)col.gameObject.GetComponent<Rigidbody2D>() != null };
                    col.WorldBounds(out box.min, out box.max);
                    colliders.Add(box);
                }
            }
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            var entered = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (ReferenceEquals(a.c.gameObject, b.c.gameObject) || !(a.body || b.body)) continue;
                    if (!(a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)) continue;
                    var pair = new KeyValuePair<Collider2D, Collider2D>(a.c, b.c);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    float x0 = Math.Max(a.min.x, b.min.x), x1 = Math.Min(a.max.x, b.max.x);
                    float y0 = Math.Max(a.min.y, b.min.y), y1 = Math.Min(a.max.y, b.max.y);
                    // The normal points from b towards a, along the axis of least overlap.
                    float dx = (a.min.x + a.max.x) - (b.min.x + b.max.x), dy = (a.min.y + a.max.y) - (b.min.y + b.max.y);
                    var normal = x1 - x0 < y1 - y0 ? new Vector2(dx < 0 ? -1f : 1f, 0f) : new Vector2(0f, dy < 0 ? -1f : 1f);
                    entered.Add(new Contact { a = a.c, b = b.c, point = new Vector2((x0 + x1) / 2f, (y0 + y1) / 2f), normal = normal });
                }
            touching = now;
            foreach (var e in entered)
            {
                if (e.a.isTrigger || e.b.isTrigger)
                {
                    Messages.SendToObject(e.a.gameObject, "OnTriggerEnter2D", true, e.b);
                    Messages.SendToObject(e.b.gameObject, "OnTriggerEnter2D", true, e.a);
                }
                else
                {
                    var flipped = new Vector2(0f - e.normal.x, 0f - e.normal.y);
                    // Bodies are not pushed apart or slowed after contact, and no Stay or Exit
                    // messages are ever sent, unlike Unity's physics.
                    Messages.SendToObject(e.a.gameObject, "OnCollisionEnter2D", true, new Collision2D(e.b.gameObject, new ContactPoint2D(e.point, e.normal)));
                    Messages.SendToObject(e.b.gameObject, "OnCollisionEnter2D", true, new Collision2D(e.a.gameObject, new ContactPoint2D(e.point, flipped)));
                }
            }
        }
    }
}
