// Stand-in for the Unity engine: plain physics (velocities, overlaps, raycasts; the only response
// stops a body at a wall, floor or ground) and the main camera's perspective projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        /// <summary>Share of its speed a body loses each second; it stands in for the floor's friction.</summary>
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Vector3 position => transform.position;

        /// <summary>A push over one fixed step, on a body of mass 1.</summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;

        /// <summary>Pushes away from the point, weaker with distance, nothing past radius.</summary>
        public void AddExplosionForce(float force, Vector3 point, float radius)
        {
            var away = transform.position - point;
            if (away.magnitude <= radius) AddForce(away.normalized * force * (1 - away.magnitude / radius));
        }

        /// <summary>
        /// angularVelocity is never applied here and the body never turns, and the FreezeRotation
        /// flags have no effect, unlike Unity, which rotates the body by its angular velocity each
        /// step.
        /// </summary>
        internal void Move(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            var step = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) step.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) step.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) step.z = 0;
            transform.position += step;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The world box around the collider.</summary>
        public virtual Bounds bounds => Box(center, Vector3.zero);

        protected Bounds Box(Vector3 localCenter, Vector3 localSize)
        {
            var corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corners.Add(transform.TransformPoint(localCenter + Vector3.Scale(corner, localSize)));
            }
            return new Bounds(corners.Aggregate(Vector3.Min), corners.Aggregate(Vector3.Max));
        }

        protected float Widest
        {
            get
            {
                var s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds => Box(center, size);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var c = transform.TransformPoint(center);
                var r = Vector3.one * radius * Widest;
                return new Bounds(c - r, c + r);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        /// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                var axis = direction == 0 ? new Vector3(1, 0, 0) : direction == 1 ? Vector3.up : Vector3.forward;
                var half = axis * Math.Max(0, height / 2 - radius);
                Vector3 a = transform.TransformPoint(center + half), b = transform.TransformPoint(center - half);
                var r = Vector3.one * radius * Widest;
                return new Bounds(Vector3.Min(a, b) - r, Vector3.Max(a, b) + r);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Bounds bounds;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        static bool Live(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Moves the bodies, in steps short enough not to pass through a wall, and stops them at
        /// walls and floors; then tells both sides of each pair that has just begun to overlap, while
        /// both are still enabled and active.</summary>
        internal static void Simulate(float dt)
        {
            var all = Colliders();
            var solids = all.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var rb in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                var shape = all.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
                int steps = Math.Max(1, (int)Math.Ceiling(rb.velocity.magnitude * dt / 0.25f));
                for (int i = 0; i < steps; i++)
                {
                    rb.Move(dt / steps);
                    if (rb.isKinematic) continue;
                    foreach (var body in shape)
                    {
                        foreach (var solid in solids.Where(c => !ignored.Contains((body, c)))) PushOut(body, solid);
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            var boxes = all.Select(c => c.bounds).ToArray();
            var owners = all.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Pairs are tested by their world boxes, not their shapes, and a kinematic
                    // body here still gets OnCollisionEnter against a static or kinematic
                    // collider, unlike Unity, which uses exact shapes and sends collision messages
                    // only when one side is a non-kinematic body.
                    if (owners[i] == null && owners[j] == null) continue;
                    if (owners[i] != null && owners[i] == owners[j]) continue;
                    if (!boxes[i].Intersects(boxes[j]) || !Live(a) || !Live(b) || ignored.Contains((a, b))) continue;
                    now.Add((a, b));
                    // Only Enter messages are sent here; a pair that stays in contact or separates
                    // gets nothing, unlike Unity, which also sends OnCollisionStay,
                    // OnCollisionExit, OnTriggerStay and OnTriggerExit.
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Engine.Message(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision { collider = b });
                    if (Live(a) && Live(b))
                    {
                        Engine.Message(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision { collider = a });
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Puts the body back out of the solid the shortest way, to just inside its surface so
        /// that the contact holds; a body that was moving into the solid stops there.</summary>
        static void PushOut(Collider body, Collider solid)
        {
            const float skin = 0.001f;
            Bounds a = body.bounds, b = solid.bounds;
            if (!a.Intersects(b)) return;
            float[] outward = { b.max.x - a.min.x, b.max.y - a.min.y, b.max.z - a.min.z };
            float[] inward = { a.max.x - b.min.x, a.max.y - b.min.y, a.max.z - b.min.z };
            int axis = 0;
            float best = float.MaxValue, sign = 1;
            for (int i = 0; i < 3; i++)
            {
                if (outward[i] < best) (axis, best, sign) = (i, outward[i], 1);
                if (inward[i] < best) (axis, best, sign) = (i, inward[i], -1);
            }
            var rb = body.attachedRigidbody;
            var normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            if (best > skin) rb.transform.position += normal * (best - skin);
            if (rb.velocity.x * normal.x + rb.velocity.y * normal.y + rb.velocity.z * normal.z < 0) rb.velocity = Vector3.zero;
        }

        /// <summary>The nearest collider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Colliders())
            {
                // The ray is tested against each collider's world box rather than its shape, so a
                // sphere or capsule is hit at the corners of its box, unlike Unity, which tests
                // the real shape.
                float d = c.bounds.Enter(ray);
                if (d < 0 || d > best) continue;
                best = d;
                hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * d };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var sphere = new Bounds(position - Vector3.one * radius, position + Vector3.one * radius);
            // The sphere is treated as its box and each collider as its box, so colliders near the
            // box corners are returned, unlike Unity, which tests the true sphere against the true
            // shapes.
            return Colliders().Where(c => c.bounds.Intersects(sphere)).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Height => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>x and y from 0 to 1 across the view, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (local.z * Height * Aspect) + 1) / 2, (local.y / (local.z * Height) + 1) / 2, local.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        public Ray ScreenPointToRay(Vector3 s)
        {
            var local = new Vector3((2 * s.x / Screen.width - 1) * Height * Aspect, (2 * s.y / Screen.height - 1) * Height, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
