// Stand-in for UnityEngine's physics (Collider, Rigidbody, Physics, Raycast, Collision; Unity is not here): no rebuilt engine — bodies move by their velocity, contacts are world-bounds overlaps, rays test collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        internal bool Active => !destroyed && go != null && go.activeInHierarchy && enabled;
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public virtual Bounds bounds
        {
            get
            {
                var l = LocalBounds;
                Vector3 min = l.min, max = l.max;
                var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Bounds LocalBounds
        {
            get
            {
                var size = Vector3.one * (2 * radius);
                if (direction is >= 0 and <= 2) size[direction] = Math.Max(height, 2 * radius);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    public class Rigidbody : Component
    {
        Vector3 v, w;
        bool sleeping;
        public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
        public Vector3 angularVelocity { get => w; set { w = value; sleeping = false; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        static Vector3 Change(Vector3 amount, ForceMode mode, float m) => mode switch
        {
            ForceMode.Force => amount * (Time.fixedDeltaTime / m),
            ForceMode.Acceleration => amount * Time.fixedDeltaTime,
            ForceMode.Impulse => amount / m,
            _ => amount,
        };
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void Sleep() { v = w = Vector3.zero; sleeping = true; }

        /// <summary>
        /// Unlike Unity, this step never adds Physics.gravity, even when useGravity is on, and
        /// never pushes bodies apart. A body only drifts by its velocity, slowed by drag and by a
        /// fixed angular drag of 0.05, which Unity exposes as the settable angularDrag.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            v = v * Math.Max(0f, 1f - drag * dt);
            w = Vector3.ClampMagnitude(w * Math.Max(0f, 1f - 0.05f * dt), maxAngularVelocity);
            if (v != Vector3.zero) transform.position += v * dt;
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public struct Ray
    {
        Vector3 d;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; d = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => d; set => d = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + d * distance;
        public override string ToString() => "Origin: " + origin + ", Dir: " + d;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new();
        static readonly Dictionary<(Type, string), bool> receivers = new();

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        internal static void InternalStep(float dt)
        {
            foreach (var r in Live<Rigidbody>()) if (!r.destroyed && r.gameObject.activeInHierarchy) r.Step(dt);
            var cols = Live<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var bounds = cols.Select(c => c.bounds).ToArray();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    // Contact here means the world-aligned boxes around two colliders overlap.
                    // Unity tests the real shapes, so this stub can report a sphere as touching at
                    // its box corners. Overlapping solid bodies only get messages and keep moving
                    // through each other.
                    if (bounds[i].Intersects(bounds[j])) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var before = touching;
            touching = now;
            foreach (var p in now) Report(p, before.Contains(p) ? "Stay" : "Enter");
            foreach (var p in before)
                if (!now.Contains(p) && p.Item1.Active && p.Item2.Active) Report(p, "Exit");
        }

        static void Report((Collider a, Collider b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            Send(p.a, p.b, trigger, phase);
            Send(p.b, p.a, trigger, phase);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self.Active) return;
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? other : new Collision { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                if (go.components.Any(c => c is MonoBehaviour && !c.destroyed && Receives(c.GetType(), name)))
                    go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Receives(Type t, string name)
        {
            if (!receivers.TryGetValue((t, name), out var yes)) receivers[(t, name)] = yes = Engine.FindMethod(t, name, null) != null;
            return yes;
        }

        /// <summary>
        /// Rays test each collider's world-aligned bounding box rather than its shape, as Unity
        /// does. So spheres and capsules are hit on their box faces, and the normal points along an
        /// axis of that box.
        /// </summary>
        static bool Cast(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var b = c.bounds;
            if (b.Contains(ray.origin)) return false;
            float tmin = 0, tmax = maxDistance;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            var n = Vector3.zero;
            if (axis >= 0) n[axis] = ray.direction[axis] > 0 ? -1 : 1;
            hit = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Cast(c, ray, maxDistance, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
    }
}
