// Stand-in for UnityEngine (the Unity engine, not rebuilt): colliders and ray/box queries without a physics
// engine: box colliders are axis-aligned boxes (transform position + offset * lossyScale, size * |lossyScale|,
// rotation ignored); queries test the enabled colliders of active scene objects whose layer is in the mask.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, unlike Unity, which reads them from the
        /// project's layer settings, so any other name gives -1 here.
        /// </summary>
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Object" };

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_names, layerName); }
    }

    public abstract class Collider : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// These bounds are always centred on the transform position, because this stub has no
        /// center offset; Unity's BoxCollider shifts them by its center property.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(p, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z)));
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                                  new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0f));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    static class Query
    {
        // Colliders of type T that take part in queries for this layer mask.
        public static System.Collections.Generic.List<T> Candidates<T>(int layerMask) where T : Behaviour
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (var c in EngineLoop.SceneComponents)
                if (c is T t && !c.m_destroyed && t.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(t);
            return list;
        }

        // Slab test of the segment origin + dir * [0, maxT] against [min, max] on n axes; entry parameter or -1.
        public static float Slab(float[] origin, float[] dir, float[] min, float[] max, float maxT)
        {
            float tMin = 0f, tMax = maxT;
            for (int i = 0; i < origin.Length; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return -1f;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = default(RaycastHit);
            Vector3 o = ray.origin, d = ray.direction;
            float best = float.PositiveInfinity;
            foreach (var box in Query.Candidates<BoxCollider>(layerMask))
            {
                Bounds b = box.bounds;
                Vector3 min = b.min, max = b.max;
                // A ray that starts inside a box gets t = 0 from Slab and counts as a hit, while
                // Unity's Physics.Raycast does not detect colliders that contain the ray's origin.
                float t = Query.Slab(new[] { o.x, o.y, o.z }, new[] { d.x, d.y, d.z }, new[] { min.x, min.y, min.z }, new[] { max.x, max.y, max.z }, maxDistance);
                if (t >= 0f && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = box, point = o + d * t };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class Physics2D
    {
        // A zero direction tests the point itself. The nearest hit wins; ties go to the collider nearest the camera (smaller z).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            return Cast(origin, new Vector2(0f, 0f), direction, distance, layerMask);
        }

        // An axis-aligned box (angle ignored) swept along direction; a zero direction tests the overlap.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            return Cast(origin, size, direction, distance, layerMask);
        }

        static RaycastHit2D Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 0f ? direction.x / len : 0f, dy = len > 0f ? direction.y / len : 0f;
            if (len == 0f) distance = 0f;
            var hit = default(RaycastHit2D);
            float best = float.PositiveInfinity, bestZ = float.PositiveInfinity;
            foreach (var box in Query.Candidates<BoxCollider2D>(layerMask))
            {
                Bounds b = box.bounds;
                Vector3 min = b.min, max = b.max;
                float hx = Math.Abs(size.x) / 2f, hy = Math.Abs(size.y) / 2f;
                float t = Query.Slab(new[] { origin.x, origin.y }, new[] { dx, dy }, new[] { min.x - hx, min.y - hy }, new[] { max.x + hx, max.y + hy }, distance);
                if (t < 0f) continue;
                float z = box.transform.position.z;
                if (t < best || (t == best && z < bestZ))
                {
                    best = t;
                    bestZ = z;
                    float cx = origin.x + dx * t, cy = origin.y + dy * t;
                    var point = new Vector2(Math.Min(Math.Max(cx, min.x), max.x), Math.Min(Math.Max(cy, min.y), max.y));
                    hit = new RaycastHit2D { collider = box, point = point };
                }
            }
            return hit;
        }
    }
}
