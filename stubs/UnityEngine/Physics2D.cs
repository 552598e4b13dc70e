// Stand-in for Unity's 2D physics (Box2D): bodies, box colliders, joints and queries; no solver, gravity or automatic contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity; // degrees per second
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public RigidbodyConstraints2D constraints { get; set; }
        [field: SerializeField] public Vector2 centerOfMass { get; set; } // local
        [SerializeField] float m_Inertia = -1f; // below 0: derived from the attached box colliders
        float rot; // unwrapped, as Box2D keeps it; follows the transform's z rotation

        public float rotation
        {
            get { return rot += Mathf.DeltaAngle(rot, transform.eulerAngles.z); }
            set { rot = value; var e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public Vector2 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        // Box inertia m(w²+h²)/12 (+ parallel axis), mass shared by area; a body without boxes counts as a unit square.
        public float inertia
        {
            get
            {
                if (m_Inertia >= 0f) return m_Inertia;
                var boxes = new List<BoxCollider2D>();
                foreach (var b in GetComponentsInChildren<BoxCollider2D>()) if (b.attachedRigidbody == this) boxes.Add(b);
                float area = 0f, sum = 0f;
                foreach (var b in boxes) area += b.WorldSize.x * b.WorldSize.y;
                if (area <= 0f) return mass / 6f;
                foreach (var b in boxes)
                {
                    var s = b.WorldSize; var d = (Vector2)b.bounds.center - worldCenterOfMass;
                    sum += mass * s.x * s.y / area * ((s.x * s.x + s.y * s.y) / 12f + d.x * d.x + d.y * d.y);
                }
                return sum;
            }
            set { m_Inertia = value; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic) velocity += force / mass * Step(mode);
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            var r = position - worldCenterOfMass;
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                angularVelocity += torque / inertia * Mathf.Rad2Deg * Step(mode);
        }


        static float Step(ForceMode2D mode) => mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f;

        void FixedUpdate()
        {
            // Kinematic bodies stop here and never move, whereas in Unity a kinematic Rigidbody2D
            // still moves by its velocity and angularVelocity and only ignores forces.
            if (isKinematic) return;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0f;
            float dt = Time.fixedDeltaTime;
            if (velocity.x != 0f || velocity.y != 0f) position += velocity * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        [field: SerializeField] public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal Vector2 WorldSize => new Vector2(Mathf.Abs(size.x * transform.lossyScale.x), Mathf.Abs(size.y * transform.lossyScale.y));

        public override bool OverlapPoint(Vector2 point)
        {
            var p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(p.x - offset.x) <= size.x / 2f && Mathf.Abs(p.y - offset.y) <= size.y / 2f;
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 4; i++)
                {
                    Vector2 c = transform.TransformPoint(offset + new Vector2((i & 1) == 0 ? -size.x / 2f : size.x / 2f, i < 2 ? -size.y / 2f : size.y / 2f));
                    min = Vector2.Min(min, c); max = Vector2.Max(max, c);
                }
                return new Bounds(new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, transform.position.z), max - min);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }      // the other side's collider
        public Collider2D otherCollider { get; internal set; } // the receiver's collider
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4; // all but "Ignore Raycast"
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => ignored.Contains((collider1, collider2));

        internal static void Reset() => ignored.Clear();

        static bool Queried(Collider2D c, int layerMask) => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0;

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Host.Live<Collider2D>().FindAll(c => Queried(c, layerMask) && c.OverlapPoint(point)).ToArray();
        }

        // Each collider is met where the ray crosses the z plane of its transform; the nearest along the ray wins.
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            if (ray.direction.z == 0f) return hit;
            foreach (var c in Host.Live<Collider2D>())
            {
                if (!Queried(c, layerMask)) continue;
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                var p = ray.GetPoint(t);
                if (t < 0f || t > distance || t >= best || !c.OverlapPoint(p)) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = p, distance = t };
            }
            return hit;
        }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointTranslationLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public abstract class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedBody;
        [field: SerializeField] public bool enableCollision { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; Configure(); }
        }

        internal virtual Vector2 Gap => Vector2.zero;
        internal virtual void Configure() { }

        // The force that would pull the two anchors together in one step: mass × gap / dt², as Unity reports it: on the
        // connected body (Box2D's body B), toward this joint's anchor.
        public Vector2 GetReactionForce(float timeStep)
        {
            var rb = attachedRigidbody;
            return -Gap * ((rb ? rb.mass : 1f) / (timeStep * timeStep));
        }

        void OnEnable() => Configure();
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor, m_ConnectedAnchor;
        [SerializeField] bool m_AutoConfigureConnectedAnchor = true;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; Configure(); } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; Configure(); }
        }

        internal Vector2 AnchorWorld => transform.TransformPoint(anchor);
        // connectedAnchor is local to the connected body, or a world point without one
        internal Vector2 ConnectedWorld => connectedBody ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;
        internal override Vector2 Gap => ConnectedWorld - AnchorWorld;

        // Auto-configuration happens when the joint is enabled or re-linked, as Unity recomputes it then, not every step.
        internal override void Configure()
        {
            if (autoConfigureConnectedAnchor)
                m_ConnectedAnchor = connectedBody ? (Vector2)connectedBody.transform.InverseTransformPoint(AnchorWorld) : AnchorWorld;
        }
    }

    /// <summary>
    /// useLimits, limits, useMotor and motor are only stored. Unlike Unity's hinge, no step turns
    /// the body by the motor, keeps its angle within the limits or pulls the two anchors together.
    /// </summary>
    public sealed class HingeJoint2D : AnchoredJoint2D
    {
        [field: SerializeField] public bool useLimits { get; set; }
        [field: SerializeField] public JointAngleLimits2D limits { get; set; }
        [field: SerializeField] public bool useMotor { get; set; }
        [field: SerializeField] public JointMotor2D motor { get; set; }
    }

    public sealed class SliderJoint2D : AnchoredJoint2D
    {
        [SerializeField] bool m_AutoConfigureAngle = true;
        [field: SerializeField] public float angle { get; set; } // degrees, in the body's frame
        [field: SerializeField] public bool useLimits { get; set; }
        [field: SerializeField] public JointTranslationLimits2D limits { get; set; }
        [field: SerializeField] public bool useMotor { get; set; }
        [field: SerializeField] public JointMotor2D motor { get; set; }

        public bool autoConfigureAngle
        {
            get { return m_AutoConfigureAngle; }
            set { m_AutoConfigureAngle = value; Configure(); }
        }

        Vector2 Axis
        {
            get { float a = (angle + transform.eulerAngles.z) * Mathf.Deg2Rad; return new Vector2(Mathf.Cos(a), Mathf.Sin(a)); }
        }

        public float jointTranslation
        {
            get { var d = AnchorWorld - ConnectedWorld; var ax = Axis; return d.x * ax.x + d.y * ax.y; }
        }

        internal override void Configure()
        {
            base.Configure();
            if (!autoConfigureAngle) return;
            var d = (connectedBody ? (Vector2)connectedBody.transform.position : ConnectedWorld) - (Vector2)transform.position;
            if (d.magnitude > 1e-5f) angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - transform.eulerAngles.z;
        }

        // The motor drives the body along the axis at motorSpeed, held within the limits when they are on.
        void FixedUpdate()
        {
            // Only the motor acts here. Unlike Unity, nothing holds the body on the axis when
            // useMotor is off. When it is on, the transform is set straight to the next
            // translation, without weighing motor torque, mass or the connected body's motion.
            if (!useMotor) return;
            float t = jointTranslation, to = t + motor.motorSpeed * Time.fixedDeltaTime;
            if (useLimits) to = Mathf.Min(Mathf.Max(to, limits.min), limits.max);
            if (to != t) transform.position += (Vector3)(Axis * (to - t));
        }
    }

    /// <summary>
    /// Only distance is kept up to date. Unlike Unity, no step applies a spring force between the
    /// anchors from distance, frequency and dampingRatio.
    /// </summary>
    public sealed class SpringJoint2D : AnchoredJoint2D
    {
        [field: SerializeField] public float distance { get; set; } = 1f;
        [field: SerializeField] public float dampingRatio { get; set; }
        [field: SerializeField] public float frequency { get; set; } = 1f;
        [SerializeField] bool m_AutoConfigureDistance = true;

        public bool autoConfigureDistance
        {
            get { return m_AutoConfigureDistance; }
            set { m_AutoConfigureDistance = value; Configure(); }
        }

        internal override void Configure()
        {
            base.Configure();
            if (autoConfigureDistance) distance = Gap.magnitude;
        }
    }
}
