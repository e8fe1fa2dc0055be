// Stand-in for Unity's physics (not the real engine): box colliders, ray casts and triggers, with
// only what the game's scripts and the host example use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box around the transformed corners.
        public Bounds bounds
        {
            get
            {
                Vector3 half = size * 0.5f;
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z)));
                }
                return b;
            }
        }

        internal bool Overlaps(BoxCollider other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }
    }

    public class MeshCollider : Collider
    {
        // Casts against the box of the mesh's vertices (the game's controller mesh is flat).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var mesh = GetComponent<MeshFilter>().mesh;
            var box = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
            foreach (Vector3 v in mesh.vertices) box.Encapsulate(transform.TransformPoint(v));
            if (!Physics.Intersect(ray, box, out float t) || t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), collider = this };
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        // Nearest enabled box of an active object in the mask, skipping a box that holds the ray's start.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            // Only box colliders are tested here, so a ray passes through mesh and other
            // colliders, unlike Unity's Physics.Raycast, which tests every collider type. Each box
            // is also tested as its world axis-aligned bounds, so a rotated box is hit on the
            // faces of its enclosing box rather than on its own faces as in Unity.
            foreach (BoxCollider box in LiveColliders().OfType<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Bounds b = box.bounds;
                if (Intersect(ray, b, out float t) && t > 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        internal static IEnumerable<Collider> LiveColliders() =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        // Slab test; t is where the ray enters the box (0 when it starts inside).
        internal static bool Intersect(Ray ray, Bounds b, out float t)
        {
            float near = 0, far = float.MaxValue;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float min = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                float max = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }
}
