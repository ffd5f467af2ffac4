// Stand-in for the engine's physics: axis-aligned box colliders, rigidbodies as trigger partners,
// and ray casts filtered by layer mask. Triggers are checked in Engine.cs.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
        /// <summary>
        /// Half-open on each axis: a point on a box's upper faces is in it, one on its lower faces
        /// is not, so of two touching boxes the shared face belongs to the lower one.
        /// </summary>
        public bool Contains(Vector3 p)
        {
            const float e = 1e-4f;
            return p.x > min.x + e && p.x <= max.x + e && p.y > min.y + e && p.y <= max.y + e && p.z > min.z + e && p.z <= max.z + e;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { Vector3 p = transform.position; return new Bounds { min = p, max = p }; } }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
    }

    /// <summary>An axis-aligned box around the object's position, scaled by the object's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
                Vector3 c = transform.TransformPoint(center);
                return new Bounds { min = c - half, max = c + half };
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, distance, layerMask); }

        /// <summary>
        /// The nearest box the ray enters within the distance; boxes that hold the origin are passed
        /// over, as the engine passes over colliders a ray starts inside (so a ray cast from a
        /// crate's top face misses that crate but meets the one resting on it when cast straight up).
        /// A ray that only grazes a box's edge or face does not meet it. Triggers are not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (GameObject g in Engine.Objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0))
                foreach (Collider c in g.components.OfType<Collider>())
                {
                    if (!c.enabled || c.isTrigger || c.destroyed) continue;
                    Bounds b = c.bounds;
                    if (b.Contains(origin)) continue;
                    float t;
                    if (!Enter(origin, d, b, out t) || t > distance + 1e-4f || t >= best) continue;
                    // A ray starting on a box's face meets it only when cast square to that face.
                    if (t < 1e-4f && Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) > 1.0001f) continue;
                    best = t;
                    hit = new RaycastHit { collider = c, distance = t, point = origin + d * t };
                }
            return hit.collider != null;
        }

        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float tEnter)
        {
            float t0 = 0, t1 = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) { tEnter = 0; return false; }
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], c = (maxs[i] - os[i]) / ds[i];
                if (a > c) { float s = a; a = c; c = s; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, c);
            }
            tEnter = t0;
            return t0 < t1 - 1e-4f;
        }
    }
}
