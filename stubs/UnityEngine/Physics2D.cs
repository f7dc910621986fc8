// Engine stand-in: 2D physics, enough for the game. Each frame (scaled time) a Rigidbody2D
// moves by its velocity; no gravity. Circle and box colliders (scaled by their transform)
// that start to overlap send OnTriggerEnter2D to both objects when either is a trigger,
// else OnCollisionEnter2D to both, and the moving body bounces off the other. Only a moving
// body against a collider without a Rigidbody2D collides; triggers fire for any pair. A
// pair enters once until it separates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;
using UnityEngine;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>One physics step (0.02 s) of the force.</summary>
        public void AddForce(Vector2 force) => velocity += force / mass * 0.02f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        public bool OverlapPoint(Vector2 point) => this switch
        {
            CircleCollider2D c => Vector2.Distance(point, Center) <= c.WorldRadius,
            BoxCollider2D b => Math.Abs(point.x - Center.x) <= b.HalfExtents.x && Math.Abs(point.y - Center.y) <= b.HalfExtents.y,
            _ => false,
        };

        internal Vector2 Center => transform.position;

        internal Vector2 Scale
        {
            get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 HalfExtents => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }
}

namespace UnityStandIn
{
    static class Physics2DWorld
    {
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() => touching.Clear();

        /// <summary>A collider's shape in world units for this step.</summary>
        sealed class Shape
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Vector2 center, half;
            public float radius;
            public bool circle;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var all = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (var body in all.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b))
                body.transform.position += (Vector3)(body.velocity * dt);

            var shapes = all.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).Select(c => new Shape
            {
                collider = c,
                body = c.attachedRigidbody,
                center = c.Center,
                circle = c is CircleCollider2D,
                radius = (c as CircleCollider2D)?.WorldRadius ?? 0,
                half = (c as BoxCollider2D)?.HalfExtents ?? Vector2.zero,
            }).ToList();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && (a.body is null) == (b.body is null)) continue;
                    if (ReferenceEquals(a.collider.gameObject, b.collider.gameObject)) continue;
                    if (!Overlap(a, b, out Vector2 normal)) continue;
                    var key = a.collider.id < b.collider.id ? (a.collider.id, b.collider.id) : (b.collider.id, a.collider.id);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    if (trigger)
                    {
                        Send(a.collider, "OnTriggerEnter2D", b.collider);
                        Send(b.collider, "OnTriggerEnter2D", a.collider);
                    }
                    else
                    {
                        var moving = a.body ?? b.body;
                        // normal points from a to b; the moving body bounces back along it
                        var n = ReferenceEquals(moving, a.body) ? -normal : normal;
                        float along = Vector2.Dot(moving.velocity, n);
                        if (along < 0) moving.velocity -= 2 * along * n;
                        Send(a.collider, "OnCollisionEnter2D", new Collision2D { collider = b.collider });
                        Send(b.collider, "OnCollisionEnter2D", new Collision2D { collider = a.collider });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (!to) return;
            foreach (var b in to.GetComponents<MonoBehaviour>())
                if (b && b.enabled) Engine.Call(b, message, arg);
        }

        /// <summary>Whether two shapes overlap; normal is the unit direction from a towards b.</summary>
        static bool Overlap(Shape a, Shape b, out Vector2 normal)
        {
            normal = Vector2.zero;
            if (a.circle && b.circle)
            {
                var d = b.center - a.center;
                if (d.magnitude >= a.radius + b.radius) return false;
                normal = d.magnitude > 1e-6f ? d.normalized : new Vector2(0, 1);
                return true;
            }
            if (a.circle) return CircleBox(a, b, out normal);
            if (b.circle)
            {
                if (!CircleBox(b, a, out normal)) return false;
                normal = -normal;
                return true;
            }
            Vector2 dd = b.center - a.center;
            float ox = a.half.x + b.half.x - Math.Abs(dd.x), oy = a.half.y + b.half.y - Math.Abs(dd.y);
            if (ox <= 0 || oy <= 0) return false;
            normal = ox < oy ? new Vector2(Math.Sign(dd.x), 0) : new Vector2(0, dd.y >= 0 ? 1 : -1);
            return true;
        }

        /// <summary>Circle against an axis-aligned box; normal points from the circle to the box.</summary>
        static bool CircleBox(Shape c, Shape box, out Vector2 normal)
        {
            normal = Vector2.zero;
            Vector2 center = c.center, bc = box.center, h = box.half;
            var closest = new Vector2(Math.Clamp(center.x, bc.x - h.x, bc.x + h.x), Math.Clamp(center.y, bc.y - h.y, bc.y + h.y));
            var d = closest - center;
            if (d.magnitude >= c.radius) return false;
            if (d.magnitude > 1e-6f) normal = d.normalized;
            else
            {
                // centre inside the box: push out through the nearest side
                var rel = center - bc;
                normal = h.x - Math.Abs(rel.x) < h.y - Math.Abs(rel.y)
                    ? new Vector2(rel.x >= 0 ? -1 : 1, 0) : new Vector2(0, rel.y >= 0 ? -1 : 1);
            }
            return true;
        }
    }
}
