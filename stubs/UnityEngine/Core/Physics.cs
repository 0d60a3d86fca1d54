// Stand-in for Unity's colliders and Physics: boxes only, OnTriggerEnter when two start to overlap, Raycast against them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool Solid => enabled && !destroyed && gameObject.activeInHierarchy;

        // The world box around the collider's box (center/size scaled and turned by the transform).
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 center = Vector3.zero, size = Vector3.one;
            if (this is BoxCollider b) { center = b.center; size = b.size; }
            var t = transform;
            var half = Vector3.Scale(size, t.lossyScale) * 0.5f;
            var r = t.rotation;
            Vector3 ax = Abs(r * new Vector3(half.x, 0, 0)), ay = Abs(r * new Vector3(0, half.y, 0)), az = Abs(r * new Vector3(0, 0, half.z));
            var ext = ax + ay + az;
            var c = t.TransformPoint(center);
            min = c - ext;
            max = c + ext;
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    // Treated as a unit box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<long> touching = new HashSet<long>();

        // The nearest enabled collider (triggers included) on a layer in the mask that the ray enters.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out var min, out var max);
                if (Enter(origin, d, min, max, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
                }
            }
            return hitInfo.collider is not null;
        }

        // Slab test: the distance where the ray enters the box (a ray starting inside hits nothing).
        static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= os[i] > lo[i] && os[i] < hi[i];
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < lo[i] || os[i] > hi[i]) { t = 0; return false; } continue; }
                float a = (lo[i] - os[i]) / ds[i], b = (hi[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            t = near;
            return !inside && near <= far;
        }

        static IEnumerable<Collider> Live() => EngineHost.components.OfType<Collider>().Where(c => c.Solid).ToArray();

        // Once a frame: pairs (at least one a trigger, not in the same hierarchy) that start to overlap send
        // OnTriggerEnter(other) to every script of both objects, enabled or not, as in Unity.
        internal static void TriggerPass()
        {
            var boxes = Live().Select(c => { c.Box(out var min, out var max); return (c, min, max); }).OrderBy(b => b.min.x).ToArray();
            var now = new HashSet<long>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length && boxes[j].min.x < boxes[i].max.x; j++)
                {
                    var (a, amin, amax) = boxes[i];
                    var (b, bmin, bmax) = boxes[j];
                    // Here a pair fires with no Rigidbody on either object, unlike Unity, which
                    // sends trigger messages only when at least one of the two has a Rigidbody;
                    // and only OnTriggerEnter is ever sent, never the OnTriggerStay or
                    // OnTriggerExit that Unity also sends.
                    if (!(a.isTrigger || b.isTrigger) || amin.y >= bmax.y || bmin.y >= amax.y || amin.z >= bmax.z || bmin.z >= amax.z) continue;
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (now.Add(key) && !touching.Contains(key)) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                Send(a.gameObject, b);
                Send(b.gameObject, a);
            }
        }

        static void Send(GameObject target, Collider other)
        {
            if (target.destroyed || other.destroyed) return;
            foreach (var c in target.components.ToArray())
                if (c is not Transform && !c.destroyed) Lifecycle.Send(c, "OnTriggerEnter", other);
        }

        internal static void Reset() => touching.Clear();
    }
}
