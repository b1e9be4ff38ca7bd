// Stand-in for Unity's Physics queries (UnityEngine): enabled BoxColliders on live objects tested as world-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        /// <summary>
        /// Always the collider's own Transform here; Unity gives the Transform of the attached
        /// Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Always Unity's default value; there is no setter here, so gravity cannot be changed as
        /// it can in Unity.
        /// </summary>
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // Nearest box entered by the ray within maxDistance (a ray starting inside a box does not hit it).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (BoxCollider c in Boxes(layerMask))
            {
                Bounds(c, out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > exit || enter < 0f || enter > best) continue;
                best = enter;
                hitInfo = new RaycastHit { point = origin + d * enter, collider = c };
            }
            return hitInfo.collider != null;
        }

        // The query box is taken as world-aligned too (orientation is not used).
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask)
        {
            int n = 0;
            Vector3 h = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
            foreach (BoxCollider c in Boxes(mask))
            {
                if (n >= results.Length) break;
                Bounds(c, out Vector3 min, out Vector3 max);
                bool overlap = true;
                for (int i = 0; i < 3; i++) overlap &= center[i] - h[i] <= max[i] && center[i] + h[i] >= min[i];
                if (overlap) results[n++] = c;
            }
            return n;
        }

        static IEnumerable<BoxCollider> Boxes(int mask)
        {
            foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
                if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        static void Bounds(BoxCollider c, out Vector3 min, out Vector3 max)
        {
            Vector3 s = c.transform.lossyScale;
            Vector3 center = c.transform.position + Vector3.Scale(c.center, s);
            Vector3 size = Vector3.Scale(c.size, s);
            Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) / 2f;
            min = center - half;
            max = center + half;
        }
    }
}
