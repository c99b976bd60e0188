// Stand-in for the Unity engine's 2D physics (UnityEngine: Rigidbody2D, Collider2D, BoxCollider2D,
// CircleCollider2D, Physics2D, RaycastHit2D, and the 3D Collider type that src/ only declares).
// Plain, written from what src/ relies on; not the engine's code. Boxes are axis-aligned;
// colliders scale with their object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [NonSerialized]
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
    }

    public class Collider : Component
    {
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        /// <summary>The body on this object or the nearest parent.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Friction = 0.4f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        struct Shape
        {
            public bool circle;
            public Vector2 c, half;
            public float r;
            public Vector2 min { get { return c - half; } }
            public Vector2 max { get { return c + half; } }
        }

        static Shape ShapeOf(Collider2D col)
        {
            Vector3 s = col.transform.LossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
            Vector2 centre = (Vector2)col.transform.position + new Vector2(col.offset.x * s.x, col.offset.y * s.y);
            if (col is CircleCollider2D circle)
            {
                float r = circle.radius * Math.Max(sx, sy);
                return new Shape { circle = true, c = centre, r = r, half = new Vector2(r, r) };
            }
            Vector2 size = ((BoxCollider2D)col).size;
            return new Shape { c = centre, half = new Vector2(size.x * sx / 2, size.y * sy / 2) };
        }

        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        static Vector2 Clamp(Vector2 p, Vector2 min, Vector2 max)
        {
            return new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
        }

        /// <summary>How far, and which way, a must move to leave b; false when they do not overlap.</summary>
        static bool Penetration(Shape a, Shape b, out Vector2 n, out float depth)
        {
            n = Vector2.zero;
            depth = 0;
            if (!a.circle && !b.circle)
            {
                Vector2 d = b.c - a.c;
                float px = a.half.x + b.half.x - Math.Abs(d.x);
                float py = a.half.y + b.half.y - Math.Abs(d.y);
                if (px <= 0 || py <= 0)
                {
                    return false;
                }
                if (px < py)
                {
                    n = new Vector2(d.x > 0 ? -1 : 1, 0);
                    depth = px;
                }
                else
                {
                    n = new Vector2(0, d.y > 0 ? -1 : 1);
                    depth = py;
                }
                return true;
            }
            if (a.circle && b.circle)
            {
                Vector2 d = a.c - b.c;
                float dist = d.magnitude;
                if (dist >= a.r + b.r)
                {
                    return false;
                }
                n = dist > 1e-6f ? d / dist : Vector2.up;
                depth = a.r + b.r - dist;
                return true;
            }
            if (!a.circle)
            {
                bool hit = Penetration(b, a, out n, out depth);
                n = -n;
                return hit;
            }
            Vector2 q = Clamp(a.c, b.min, b.max);
            Vector2 diff = a.c - q;
            float len = diff.magnitude;
            if (len > 1e-6f)
            {
                if (len >= a.r)
                {
                    return false;
                }
                n = diff / len;
                depth = a.r - len;
                return true;
            }
            float left = a.c.x - b.min.x, right = b.max.x - a.c.x, bottom = a.c.y - b.min.y, top = b.max.y - a.c.y;
            float m = Math.Min(Math.Min(left, right), Math.Min(bottom, top));
            n = m == top ? Vector2.up : m == bottom ? Vector2.down : m == left ? Vector2.left : Vector2.right;
            depth = m + a.r;
            return true;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            return Penetration(ShapeOf(a), ShapeOf(b), out _, out _);
        }

        static bool Solid(Collider2D col)
        {
            return col.Live && !col.isTrigger;
        }

        /// <summary>
        /// One step: gravity and velocity move the bodies; a dynamic body's solid colliders are pushed
        /// out of solid colliders that are static or kinematic (except where they were already deep
        /// inside at the start of the step, as after dropping through a platform), and lose speed into
        /// them and, by friction, along them; then trigger enters.
        /// </summary>
        internal static void Step(float dt)
        {
            // No game code runs before the trigger enters, so the pairs hold for the whole step.
            List<(Collider2D, Collider2D)> pairs = SolidPairs();
            HashSet<(Collider2D, Collider2D)> inside = new HashSet<(Collider2D, Collider2D)>();
            foreach ((Collider2D own, Collider2D other) in pairs)
            {
                if (Penetration(ShapeOf(own), ShapeOf(other), out _, out float depth) && depth > 1e-3f)
                {
                    inside.Add((own, other));
                }
            }
            foreach (Rigidbody2D body in EngineHost.bodies.ToArray())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!body.isKinematic)
                {
                    body.velocity += gravity * body.gravityScale * dt;
                }
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            for (int pass = 0; pass < 2; pass++)
            {
                foreach ((Collider2D own, Collider2D other) in pairs)
                {
                    if (inside.Contains((own, other)) || !Penetration(ShapeOf(own), ShapeOf(other), out Vector2 n, out float depth))
                    {
                        continue;
                    }
                    Rigidbody2D body = own.Body;
                    body.transform.position += (Vector3)(n * depth);
                    float into = Dot(body.velocity, n);
                    if (into < 0)
                    {
                        body.velocity -= n * into;
                        // Friction (the engine's default of 0.4): the speed along the surface
                        // drops by 0.4 times the speed lost into it, down to a stop.
                        Vector2 slide = body.velocity - n * Dot(body.velocity, n);
                        float slip = slide.magnitude;
                        if (slip > 0)
                        {
                            body.velocity -= slide * Math.Min(1, Friction * -into / slip);
                        }
                    }
                }
            }
            Triggers();
        }

        static List<(Collider2D, Collider2D)> SolidPairs()
        {
            List<(Collider2D, Collider2D)> pairs = new List<(Collider2D, Collider2D)>();
            foreach (Collider2D own in EngineHost.colliders)
            {
                Rigidbody2D body = Solid(own) ? own.Body : null;
                if (body == null || body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider2D other in EngineHost.colliders)
                {
                    if (!Solid(other))
                    {
                        continue;
                    }
                    Rigidbody2D otherBody = other.Body;
                    // Only a dynamic body against a static or kinematic collider is resolved, so
                    // two dynamic bodies pass through each other, unlike Unity, where they
                    // collide.
                    if (otherBody != body && (otherBody == null || otherBody.isKinematic))
                    {
                        pairs.Add((own, other));
                    }
                }
            }
            return pairs;
        }

        static void Triggers()
        {
            Collider2D[] live = EngineHost.colliders.FindAll(c => c.Live).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // A pair where neither collider has a Rigidbody2D still counts here, unlike
                    // Unity, which finds no contacts between two colliders that both lack a body.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && (a.Body == null || a.Body != b.Body) && Overlap(a, b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            // A pair that no longer overlaps is just dropped: no OnTriggerExit2D or
            // OnTriggerStay2D is sent, and solid contacts send no OnCollisionEnter2D, unlike
            // Unity, which sends all of these.
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                SendEnter(a, b);
                SendEnter(b, a);
            }
        }

        /// <summary>Nothing is sent once either side has been switched off by an earlier handler.</summary>
        static void SendEnter(Collider2D to, Collider2D other)
        {
            foreach (MonoBehaviour mb in to.gameObject.GetComponents<MonoBehaviour>())
            {
                if (!to.Live || !other.Live)
                {
                    return;
                }
                EngineHost.Send(mb, "OnTriggerEnter2D", other);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
        }

        /// <summary>A collider switched off ends its contacts, so it enters anew when it comes back.</summary>
        internal static void Forget(Collider2D col)
        {
            touching.RemoveWhere(pair => pair.Item1 == (object)col || pair.Item2 == (object)col);
        }

        static bool InMask(Collider2D col, int mask)
        {
            return col.Live && (mask & (1 << col.gameObject.layer)) != 0;
        }

        /// <summary>Distance along the ray into the box, 0 when the ray starts inside or on its edge.</summary>
        static float RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max)
        {
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y)
            {
                return 0;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y }, dd = { d.x, d.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int k = 0; k < 2; k++)
            {
                if (Math.Abs(dd[k]) < 1e-9f)
                {
                    if (oo[k] < lo[k] || oo[k] > hi[k])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (lo[k] - oo[k]) / dd[k], t2 = (hi[k] - oo[k]) / dd[k];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0 ? tmin : -1;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 oc = o - c;
            if (oc.magnitude <= r)
            {
                return 0;
            }
            float b = Dot(oc, d), disc = b * b - (Dot(oc, oc) - r * r);
            if (disc < 0)
            {
                return -1;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }

        /// <summary>Every hit along the ray (or the swept box, when half is not zero), nearest first.</summary>
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D col in EngineHost.colliders)
            {
                if (!InMask(col, layerMask))
                {
                    continue;
                }
                Shape s = ShapeOf(col);
                // A box swept against a circle tests the circle's bounding square, so it can hit
                // near the square's corners where Unity's cast would miss the circle.
                float t = s.circle && half.x == 0 && half.y == 0 ? RayCircle(origin, d, s.c, s.r) : RayBox(origin, d, s.min - half, s.max + half);
                if (t < 0 || t > distance)
                {
                    continue;
                }
                Vector2 p = origin + d * t;
                // For a box cast the point is the box centre at the hit distance, clamped into the
                // collider's bounds, not Unity's exact contact point on the collider's surface.
                hits.Add(new RaycastHit2D { collider = col, distance = t, point = half.x == 0 && half.y == 0 ? p : Clamp(p, s.min, s.max) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, Vector2.zero, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();
        }

        /// <summary>The box is not turned by angle. A zero direction finds what overlaps the box.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, size / 2, direction, direction.magnitude < 1e-9f ? 0 : distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
    }
}
