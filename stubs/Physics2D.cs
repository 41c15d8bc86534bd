// Stand-in for Unity's 2D physics: Rigidbody2D velocity moves its object each fixed step; circle
// and box colliders, scaled and turned by their transforms, send OnTriggerEnter2D/OnTriggerExit2D
// where a trigger overlaps another collider; OverlapCircleAll, Raycast and the layer table.
// There is no collision response: bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// Only velocity moves a body, once each fixed step; there is no gravity, mass or drag,
        /// while Unity's dynamic body falls under gravity by default.
        /// </summary>
        public Vector2 velocity;
        public bool freezeRotation;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal float Angle { get { return transform.rotation.eulerAngles.z * Mathf.Deg2Rad; } }
        internal Vector2 Scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { return radius * Math.Max(Scale.x, Scale.y); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 HalfSize { get { return new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>
    /// This struct is empty, unlike Unity's Ray, which carries an origin and a direction;
    /// RaycastHit below is empty too.
    /// </summary>
    public struct Ray { }

    public struct RaycastHit { }

    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones and the game's obstacle layer.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Collision" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics2D
    {
        static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders()
        {
            var found = new List<Collider2D>();
            foreach (var go in Engine.liveObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is Collider2D col && col.enabled && !col.destroyed) found.Add(col);
                }
            }
            return found;
        }

        internal static void Step()
        {
            foreach (var go in Engine.liveObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null && body.velocity != Vector2.zero)
                    go.transform.position = go.transform.position + (Vector3)(body.velocity * Time.fixedDeltaTime);
            }

            var colliders = Colliders();
            var now = new List<(Collider2D, Collider2D)>();
            var bodies = colliders.ToDictionary(c => c, c => c.Body);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[a] == null && bodies[b] == null || bodies[a] == bodies[b] && bodies[a] != null) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            }
            var before = touching;
            touching = now;
            var was = new HashSet<(Collider2D, Collider2D)>(before);
            var isNow = new HashSet<(Collider2D, Collider2D)>(now);
            // Only entry and exit messages are sent; Unity also sends OnTriggerStay2D on each step
            // that a pair keeps overlapping.
            foreach (var pair in now)
            {
                if (!was.Contains(pair)) Notify(pair, "OnTriggerEnter2D");
            }
            foreach (var pair in before)
            {
                if (!isNow.Contains(pair)) Notify(pair, "OnTriggerExit2D");
            }
        }

        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        // To the scripts on the collider's object and on its rigidbody's object.
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || self.gameObject.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.Body;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed && go.activeInHierarchy) Engine.Send(b, message, other);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca)
            {
                if (b is CircleCollider2D cb) return (ca.Center - cb.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
                return CircleBox(ca.Center, ca.WorldRadius, (BoxCollider2D)b);
            }
            if (b is CircleCollider2D c2) return CircleBox(c2.Center, c2.WorldRadius, (BoxCollider2D)a);
            return BoxBox((BoxCollider2D)a, (BoxCollider2D)b);
        }

        static Vector2 Rotate(Vector2 v, float angle)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        static bool CircleBox(Vector2 center, float radius, BoxCollider2D box)
        {
            Vector2 local = Rotate(center - box.Center, -box.Angle);
            Vector2 half = box.HalfSize;
            Vector2 closest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            return (local - closest).magnitude < radius;
        }

        static Vector2[] Corners(BoxCollider2D box)
        {
            Vector2 h = box.HalfSize;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => Rotate(p, box.Angle) + box.Center).ToArray();
        }

        static bool BoxBox(BoxCollider2D a, BoxCollider2D b)
        {
            var ca = Corners(a);
            var cb = Corners(b);
            foreach (var angle in new[] { a.Angle, b.Angle })
            {
                foreach (var axis in new[] { Rotate(new Vector2(1, 0), angle), Rotate(new Vector2(0, 1), angle) })
                {
                    float aMin = ca.Min(p => Vector2.Dot(p, axis)), aMax = ca.Max(p => Vector2.Dot(p, axis));
                    float bMin = cb.Min(p => Vector2.Dot(p, axis)), bMax = cb.Max(p => Vector2.Dot(p, axis));
                    if (aMax <= bMin || bMax <= aMin) return false;
                }
            }
            return true;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            // Colliders are not filtered by layer, whereas Unity's default mask leaves out
            // colliders on the Ignore Raycast layer.
            return Colliders().Where(c => c is CircleCollider2D cc
                ? (cc.Center - point).magnitude < cc.WorldRadius + radius
                : CircleBox(point, radius, (BoxCollider2D)c)).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c is CircleCollider2D cc ? RayCircle(origin, dir, cc) : RayBox(origin, dir, (BoxCollider2D)c);
                if (d < 0 || d > distance || hit && d >= hit.distance) continue;
                hit = new RaycastHit2D { collider = c, distance = d, point = origin + dir * d };
            }
            return hit;
        }

        static float RayCircle(Vector2 origin, Vector2 dir, CircleCollider2D c)
        {
            Vector2 m = origin - c.Center;
            float r = c.WorldRadius;
            float b = Vector2.Dot(m, dir);
            float k = Vector2.Dot(m, m) - r * r;
            if (k <= 0) return 0;
            float disc = b * b - k;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 origin, Vector2 dir, BoxCollider2D box)
        {
            Vector2 o = Rotate(origin - box.Center, -box.Angle);
            Vector2 d = Rotate(dir, -box.Angle);
            Vector2 h = box.HalfSize;
            float tMin = 0, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, ha = axis == 0 ? h.x : h.y;
                if (Math.Abs(da) < 1e-6f)
                {
                    if (oa < -ha || oa > ha) return -1;
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }
}
