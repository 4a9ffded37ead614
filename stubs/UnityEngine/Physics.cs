// Stand-in for UnityEngine.Physics, RaycastHit and the colliders (Unity engine): rays against the colliders' world boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    // What OnCollisionEnter receives; only a test's own call sends it (no simulation).
    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // The world axis-aligned box around the collider's local box (center, half extents) after scale and rotation.
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 h);
                Transform t = transform;
                Vector3 s = t.lossyScale;
                h = new Vector3(Math.Abs(h.x * s.x), Math.Abs(h.y * s.y), Math.Abs(h.z * s.z));
                Quaternion r = t.rotation;
                Vector3 e = Abs(r * Vector3.right) * h.x + Abs(r * Vector3.up) * h.y + Abs(r * Vector3.forward) * h.z;
                return new Bounds(t.TransformPoint(c), e * 2f);
            }
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
        internal virtual void LocalBox(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.one * 0.5f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = Vector3.one * radius; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 half)
        {
            c = center;
            half = Vector3.one * radius;
            half[direction] = Math.Max(radius, height * 0.5f);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        /// <summary>
        /// Pairs are stored smallest layer first, but nothing in this stub reads them: raycasts
        /// ignore them and there is no simulation, whereas in Unity they stop collisions between
        /// colliders of the two layers.
        /// </summary>
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds b = c.bounds;
            // Every collider, sphere and capsule included, is tested as its world axis-aligned
            // box, so a ray can hit the empty corners of a sphere's box and gets that box's face
            // normal; Unity tests the collider's real shape.
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center;
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(b.extents[i] - Math.Abs(rel[i]));
                if (gap < best) { best = gap; axis = i; }
            }
            n[axis] = rel[axis] >= 0 ? 1f : -1f;
            hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.All())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component comp in go.components)
                    if (comp is Collider c && c.enabled && Hit(c, ray, distance, out RaycastHit h)) hits.Add(h);
            }
            // Hits come back sorted nearest first; Unity's RaycastAll promises no order, so code
            // that takes hits[0] as the closest works here but not in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            // As the engine's native ray does, a miss leaves hitInfo as it was (callers reuse a field or an earlier hit).
            if (hits.Length > 0) hitInfo = hits[0]; else System.Runtime.CompilerServices.Unsafe.SkipInit(out hitInfo);
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray) { return Raycast(ray, out _, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance) { return Raycast(ray, out _, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray, out _, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(new Ray(origin, direction), distance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(new Ray(origin, direction), distance, layerMask); }

        public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, out _, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Linecast(start, end, out _, layerMask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
        }

        internal static void Reset() { ignored.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }
    }
}
