// Stand-in for UnityEngine's physics: Rigidbody, the box, sphere and character-controller colliders, FixedJoint
// and ConfigurableJoint, and Physics (the plain step the engine runs each frame, raycasts, overlap queries and
// the collision and trigger messages). Colliders are axis-aligned boxes or spheres scaled by lossy scale; a body
// pushed out of the ground loses its speed into it and slides with Unity's default friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Nothing in this stub turns a body by angularVelocity, so spin is stored but never
        /// rotates it; Unity's physics step does rotate the body.
        /// </summary>
        public Vector3 angularVelocity { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// The rotation is set at once here, whereas Unity applies MoveRotation during the next
        /// physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Velocity changes at once here, for every mode; Unity collects the change and applies
            // it in the next simulation step, so reading velocity right after shows no change
            // there.
            velocity += Change(force, mode);
        }

        /// <summary>
        /// The position is ignored, so no torque results; Unity also turns the body when the force
        /// acts away from its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        // Unity's default limit on spin speed, 7 rad/s.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(torque, mode), 7f);
        }

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f,
        };
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual bool IsSphere => false;
        internal virtual Vector3 WorldCenter => transform.position;
        internal virtual Vector3 HalfExtents => Vector3.zero;
        internal float Radius => HalfExtents.x;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfExtents
        {
            // Rotation is ignored, so the box stays aligned with the world axes; Unity's box turns
            // with its transform.
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override Vector3 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Vector3(r, r, r);
            }
        }
    }

    public struct ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    // A box of Unity's default radius 0.5 and height 2 that moves where it is told, stops at solid colliders
    // without a moving body, and reports what it touched with OnControllerColliderHit.
    public class CharacterController : Collider
    {
        /// <summary>
        /// Fixed size whatever the scale, and IgnoreCollision pairs are not consulted; Unity's
        /// controller is a capsule sized by its radius, height and center, and it respects ignored
        /// pairs.
        /// </summary>
        internal override Vector3 HalfExtents => new Vector3(0.5f, 1f, 0.5f);

        /// <summary>
        /// Returns nothing, where Unity's Move returns CollisionFlags, and takes the whole motion
        /// before pushing out rather than sliding along what it meets.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            foreach (var other in Physics.Colliders())
            {
                if (other == this || other.isTrigger || !Physics.Touch(this, other, 0f, out _)) continue;
                Engine.SendMessage(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = other, moveDirection = motion.normalized });
                Rigidbody body = other.attachedRigidbody;
                if ((body == null || body.isKinematic) && Physics.Touch(this, other, 0f, out Vector3 push)) transform.position += push;
            }
        }
    }

    public struct JointDrive
    {
        public float positionSpring, positionDamper, maximumForce;
    }

    public class Joint : Component
    {
        Rigidbody connected;
        Vector3 offset;
        Quaternion relativeRotation = Quaternion.identity;

        // The offset to the connected body is taken when it is connected.
        public Rigidbody connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                if (value == null) return;
                offset = Quaternion.Inverse(value.rotation) * (transform.position - value.position);
                relativeRotation = Quaternion.Inverse(value.rotation) * transform.rotation;
            }
        }

        internal void Hold()
        {
            Rigidbody own = GetComponent<Rigidbody>();
            if (connected == null || connected.destroyed)
            {
                if (own != null) own.velocity = Vector3.zero;
                return;
            }
            transform.position = connected.position + connected.rotation * offset;
            transform.rotation = connected.rotation * relativeRotation;
            if (own == null) return;
            // Joined bodies move as one, their momentum shared; a kinematic connected body is not moved.
            if (connected.isKinematic) own.velocity = connected.velocity;
            else own.velocity = connected.velocity = (own.velocity * own.mass + connected.velocity * connected.mass) / (own.mass + connected.mass);
        }
    }

    public class FixedJoint : Joint { }

    /// <summary>
    /// Step holds only FixedJoint, so a ConfigurableJoint here keeps no body in place and its
    /// drives and targetRotation do nothing; Unity's joint constrains and drives the bodies.
    /// </summary>
    public class ConfigurableJoint : Joint
    {
        public Quaternion targetRotation = Quaternion.identity;
        public JointDrive angularXDrive = new JointDrive { positionSpring = 750, maximumForce = float.MaxValue };
        public JointDrive angularYZDrive = new JointDrive { positionSpring = 750, maximumForce = float.MaxValue };
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    // What the other side of a contact was.
    public class Collision
    {
        readonly ContactPoint contact;
        internal Collision(Collider other, ContactPoint contact) { collider = other; this.contact = contact; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        /// <summary>
        /// Every index gives the same single contact; Unity keeps one per contact point.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        /// <summary>
        /// A readonly field here; Unity's Physics.gravity is a property that can be set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        const float ContactOffset = 0.01f;

        static readonly HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, (Collider a, Collider b, bool trigger)> touching = new Dictionary<long, (Collider, Collider, bool)>();

        static long Key(Collider a, Collider b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(a, b));
            else ignored.Remove(Key(a, b));
        }

        internal static List<Collider> Colliders() => Colliders(Engine.Live().Where(g => g.activeInHierarchy).ToList());

        static List<Collider> Colliders(List<GameObject> active) =>
            active.SelectMany(g => g.components.OfType<Collider>()).ToList();

        static bool Moving(Rigidbody b) => b != null && !b.isKinematic;

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var live = Engine.Live().Where(g => g.activeInHierarchy).ToList();
            var bodies = live.SelectMany(g => g.components.OfType<Rigidbody>()).Where(Moving).ToList();
            foreach (var b in bodies)
            {
                if (b.constraints == RigidbodyConstraints.FreezeAll) { b.velocity = Vector3.zero; continue; }
                if (b.useGravity) b.velocity += gravity * dt;
                b.transform.position += b.velocity * dt;
            }
            foreach (var j in live.SelectMany(g => g.components.OfType<FixedJoint>())) j.Hold();

            var colliders = Colliders(live);
            var solid = colliders.Where(c => !c.isTrigger && !Moving(c.attachedRigidbody)).ToList();
            foreach (var b in bodies)
            {
                if (b.constraints == RigidbodyConstraints.FreezeAll) continue;
                foreach (var c in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == b))
                    foreach (var s in solid)
                    {
                        if (ignored.Contains(Key(c, s)) || !Touch(c, s, 0f, out Vector3 push) || push == Vector3.zero) continue;
                        b.transform.position += push;
                        Vector3 n = push.normalized;
                        float into = Vector3.Dot(b.velocity, n);
                        if (into < 0) b.velocity -= n * into;
                        b.velocity = Friction(b.velocity, n, dt);
                    }
            }
            Contacts(colliders);
        }

        // Sliding along a surface slows by Unity's default friction, 0.6 g.
        static Vector3 Friction(Vector3 v, Vector3 n, float dt)
        {
            Vector3 along = v - n * Vector3.Dot(v, n);
            float speed = along.magnitude, loss = 0.6f * -gravity.y * dt;
            return speed <= loss ? v - along : v - along / speed * loss;
        }

        // Sends enter and exit for the pairs that begin or stop overlapping.
        static void Contacts(List<Collider> colliders)
        {
            // No Stay message is ever sent; Unity sends OnCollisionStay and OnTriggerStay on each
            // step a pair keeps touching.
            var now = new Dictionary<long, (Collider a, Collider b, bool trigger)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider a = colliders[i], b = colliders[k];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null : !Moving(ra) && !Moving(rb)) continue;
                    if (ra != null && ra == rb) continue;
                    long key = Key(a, b);
                    if (ignored.Contains(key) || !Touch(a, b, ContactOffset, out _)) continue;
                    now[key] = (a, b, trigger);
                }
            var before = touching;
            touching = now;
            foreach (var pair in now)
                if (!before.ContainsKey(pair.Key)) Send(pair.Value, "Enter");
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && !pair.Value.a.destroyed && !pair.Value.b.destroyed) Send(pair.Value, "Exit");
        }

        static void Send((Collider a, Collider b, bool trigger) p, string phase)
        {
            if (p.trigger)
            {
                Engine.SendMessage(p.a.gameObject, "OnTrigger" + phase, p.b);
                Engine.SendMessage(p.b.gameObject, "OnTrigger" + phase, p.a);
                return;
            }
            Vector3 point = ClosestPoint(p.b, p.a.WorldCenter);
            Engine.SendMessage(p.a.gameObject, "OnCollision" + phase, new Collision(p.b, new ContactPoint { point = point }));
            Engine.SendMessage(p.b.gameObject, "OnCollision" + phase, new Collision(p.a, new ContactPoint { point = point }));
        }

        static Vector3 ClosestPoint(Collider c, Vector3 p)
        {
            Vector3 center = c.WorldCenter, h = c.HalfExtents;
            if (c.IsSphere)
            {
                Vector3 d = p - center;
                return d.magnitude <= c.Radius ? p : center + d.normalized * c.Radius;
            }
            return new Vector3(Mathf.Clamp(p.x, center.x - h.x, center.x + h.x), Mathf.Clamp(p.y, center.y - h.y, center.y + h.y), Mathf.Clamp(p.z, center.z - h.z, center.z + h.z));
        }

        // Whether a and b overlap (within slack); push is what moves a out of b.
        internal static bool Touch(Collider a, Collider b, float slack, out Vector3 push)
        {
            push = Vector3.zero;
            Vector3 ca = a.WorldCenter, cb = b.WorldCenter, ha = a.HalfExtents, hb = b.HalfExtents;
            if (a.IsSphere && b.IsSphere)
            {
                Vector3 d = ca - cb;
                float depth = a.Radius + b.Radius - d.magnitude;
                if (depth < -slack) return false;
                if (depth > 0) push = (d.sqrMagnitude > 0 ? d.normalized : Vector3.up) * depth;
                return true;
            }
            if (a.IsSphere || b.IsSphere)
            {
                Collider sphere = a.IsSphere ? a : b, box = a.IsSphere ? b : a;
                Vector3 c = sphere.WorldCenter;
                Vector3 closest = ClosestPoint(box, c);
                Vector3 d = c - closest;
                float dist = d.magnitude;
                if (dist > sphere.Radius + slack) return false;
                if (dist > 1e-6f)
                {
                    float depth = sphere.Radius - dist;
                    if (depth > 0) push = d / dist * depth * (a.IsSphere ? 1 : -1);
                    return true;
                }
            }
            Vector3 delta = ca - cb;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = ha[i] + hb[i] - Math.Abs(delta[i]);
                if (depth < -slack) return false;
                if (depth < best)
                {
                    best = depth;
                    push = Vector3.zero;
                    Vector3 axis = Vector3.zero;
                    axis[i] = delta[i] >= 0 ? 1 : -1;
                    push = depth > 0 ? axis * depth : Vector3.zero;
                }
            }
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest collider on the ray's layers; one that holds the origin is not seen, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!Enter(c, origin, direction, out float t) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t };
            }
            return found;
        }

        static bool Enter(Collider c, Vector3 o, Vector3 d, out float t)
        {
            t = 0;
            Vector3 center = c.WorldCenter, h = c.HalfExtents;
            if (c.IsSphere)
            {
                Vector3 m = o - center;
                float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - c.Radius * c.Radius;
                if (cc <= 0) return false;
                float disc = b * b - cc;
                if (b > 0 || disc < 0) return false;
                t = -b - MathF.Sqrt(disc);
                return true;
            }
            float tMin = 0, tMax = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - h[i], hi = center[i] + h[i];
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (axis < 0) return false;
            t = tMin;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (ClosestPoint(c, position) - position).magnitude <= radius).ToArray();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
