// Stand-in for the engine's physics (colliders, raycasts, overlap queries, trigger messages): plain axis-aligned boxes, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// This is computed even when the collider or its object is disabled. Unity gives an empty
        /// box in that case.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                WorldBox(out var min, out var max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual void WorldBox(out Vector3 min, out Vector3 max) => min = max = transform.position;

        // The world AABB of a local box (center, half extents) after the transform's scale, rotation and position.
        internal void LocalBox(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + ((i & 1) == 0 ? -half.x : half.x), center.y + ((i & 2) == 0 ? -half.y : half.y), center.z + ((i & 4) == 0 ? -half.z : half.z));
                var p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
        internal override void WorldBox(out Vector3 min, out Vector3 max) => LocalBox(center, size * 0.5f, out min, out max);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Queries and triggers use this enclosing box, not the sphere. A ray passing near a corner
        /// of the box hits here but misses the sphere in Unity.
        /// </summary>
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var c = transform.TransformPoint(center);
            min = new Vector3(c.x - r, c.y - r, c.z - r);
            max = new Vector3(c.x + r, c.y + r, c.z + r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        /// <summary>
        /// This is also a box around the capsule, so its rounded ends act as square corners, unlike
        /// Unity.
        /// </summary>
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            float along = Math.Max(height * 0.5f, radius);
            var half = new Vector3(direction == 0 ? along : radius, direction == 1 ? along : radius, direction == 2 ? along : radius);
            LocalBox(center, half, out min, out max);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
    }

    // A plain trailer link: each fixed step the connected (non-kinematic) body is pulled so that its anchor meets the
    // joint's anchor, turning about the vertical hinge to trail behind it.
    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;

        internal void Pull()
        {
            if (!connectedBody || connectedBody.isKinematic || !gameObject.activeInHierarchy) return;
            Transform body = connectedBody.transform;
            Vector3 hinge = transform.TransformPoint(anchor);
            Vector3 offset = body.rotation * -Vector3.Scale(body.lossyScale, connectedAnchor);
            Vector3 trail = body.position - hinge;
            offset.y = trail.y = 0f;
            if (trail.sqrMagnitude > 1e-6f && offset.sqrMagnitude > 1e-6f)
            {
                float turn = Vector3.Angle(offset, trail) * Mathf.Sign(Vector3.Cross(offset, trail).y);
                body.rotation = Quaternion.AngleAxis(turn, Vector3.up) * body.rotation;
            }
            body.position += hinge - body.TransformPoint(connectedAnchor);
        }
    }

    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            float m = direction.magnitude;
            this.direction = m > 1e-6f ? direction / m : Vector3.zero;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        int mask;
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Construction", 8 }, { "Buildings", 9 }, { "Ground", 10 }, { "Waypoints", 11 }
        };
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };
        /// <summary>
        /// Names come from this fixed table, whereas in Unity they come from the project's layer
        /// settings. An unknown name gives -1 in both.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out var l) ? l : -1;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        // Enabled colliders on active objects, in the given layers.
        static List<Collider> Live(int layerMask = -1)
        {
            var list = new List<Collider>();
            foreach (var go in GameObject.all)
                if (go && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (var c in go.components)
                        if (c is Collider col && col && col.enabled) list.Add(col);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var h in RaycastAll(ray.origin, ray.direction, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    found = true;
                }
            return found;
        }

        // A collider whose box holds the ray's origin is not hit, as in the engine.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Live(layerMask))
            {
                c.WorldBox(out var min, out var max);
                if (Inside(ray.origin, min, max)) continue;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
                    && near >= 0f && near <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var found = new List<Collider>();
            foreach (var c in Live(layerMask))
            {
                c.WorldBox(out var min, out var max);
                float dx = Gap(position.x, min.x, max.x), dy = Gap(position.y, min.y, max.y), dz = Gap(position.z, min.z, max.z);
                if (dx * dx + dy * dy + dz * dz <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        static float Gap(float v, float min, float max) => v < min ? min - v : v > max ? v - max : 0f;
        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
            => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            near = Math.Max(near, t1);
            far = Math.Min(far, t2);
            return near <= far;
        }

        // Each fixed step: overlapping pairs (one a trigger, one with a Rigidbody, not the same body) send
        // OnTriggerEnter on first overlap and OnTriggerExit when they part. As documented for the engine, a pair
        // ends without OnTriggerExit when one side is disabled, deactivated or destroyed.
        internal static void Step()
        {
            foreach (var go in GameObject.all.ToArray())
                foreach (var joint in go.GetComponents<HingeJoint>()) joint.Pull();
            var live = Live();
            var boxes = new (Vector3 min, Vector3 max)[live.Count];
            for (int i = 0; i < live.Count; i++) live[i].WorldBox(out boxes[i].min, out boxes[i].max);
            var order = new int[live.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (p, q) => boxes[p].min.x.CompareTo(boxes[q].min.x));
            var bodies = new Dictionary<Collider, Rigidbody>();
            Rigidbody Body(Collider c) => bodies.TryGetValue(c, out var r) ? r : bodies[c] = c.attachedRigidbody;
            var now = new Dictionary<(int, int), (Collider a, Collider b)>();
            for (int oi = 0; oi < order.Length; oi++)
                for (int oj = oi + 1; oj < order.Length; oj++)
                {
                    int i = order[oi], j = order[oj];
                    var (amin, amax) = boxes[i];
                    var (bmin, bmax) = boxes[j];
                    if (bmin.x > amax.x) break;
                    if (amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = Body(a), rb = Body(b);
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb) || Joined(ra, rb) || Joined(rb, ra)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = ia < ib ? (a, b) : (b, a);
                }
            var before = touching;
            touching = now;
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && Alive(pair.Value.a) && Alive(pair.Value.b))
                    Tell(pair.Value.a, pair.Value.b, "OnTriggerExit");
            // Only enter and exit are sent. Unity also sends OnTriggerStay each fixed step while a
            // pair keeps overlapping.
            foreach (var pair in now)
                if (!before.ContainsKey(pair.Key))
                    Tell(pair.Value.a, pair.Value.b, "OnTriggerEnter");
        }

        // Bodies linked by a joint don't touch each other, as with the engine's default joint settings.
        static bool Joined(Rigidbody a, Rigidbody b) => a != null && b != null && a.GetComponent<HingeJoint>()?.connectedBody == b;

        static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void Tell(Collider a, Collider b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        // To the collider's object and, for a compound collider, its Rigidbody's object; disabled scripts too.
        static void Send(Collider to, Collider other, string message)
        {
            if (!to || !other) return;
            var body = to.attachedRigidbody;
            var targets = body != null && body.gameObject != to.gameObject ? new[] { to.gameObject, body.gameObject } : new[] { to.gameObject };
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour m && m && go) GameLoop.Call(m, message, other);
        }
    }
}
