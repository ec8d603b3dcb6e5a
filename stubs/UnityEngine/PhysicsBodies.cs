// Stands in for the Unity engine's colliders and Rigidbody: shapes placed by their transform (boxes tested in their own
// space, spheres as spheres) and a plain integrator of velocity, forces, drag and gravity.
namespace UnityEngine
{
    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // The shape as a box in the object's own space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }

        internal virtual void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c, s;
            LocalBox(out c, out s);
            min = max = transform.TransformPoint(c - s * 0.5f);
            for (int i = 1; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(c + new Vector3(((i & 1) - 0.5f) * s.x, (((i >> 1) & 1) - 0.5f) * s.y, ((i >> 2) - 0.5f) * s.z));
                min = Vector3.Min(min, p); max = Vector3.Max(max, p);
            }
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        // Slab test in local space; the ray parameter is the same there because the map is affine.
        internal virtual bool RayHit(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 c, s;
            LocalBox(out c, out s);
            Vector3 lo = transform.InverseTransformPoint(origin), ld = transform.InverseTransformPoint(origin + dir) - lo;
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(lo, i), d = Axis(ld, i), min = Axis(c, i) - Axis(s, i) * 0.5f, max = Axis(c, i) + Axis(s, i) * 0.5f;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tIn) { tIn = t1; axis = i; }
                tOut = Mathf.Min(tOut, t2);
            }
            if (axis < 0 || tIn < 0f || tIn > tOut) return false;
            distance = tIn;
            return true;
        }

        internal virtual Vector3 ClosestWorldPoint(Vector3 p)
        {
            Vector3 c, s;
            LocalBox(out c, out s);
            Vector3 l = transform.InverseTransformPoint(p);
            return transform.TransformPoint(Vector3.Max(c - s * 0.5f, Vector3.Min(c + s * 0.5f, l)));
        }

        /// <summary>
        /// Non-sphere pairs are compared as axis-aligned world boxes that enclose each shape, so
        /// rotated boxes, capsules and meshes can report overlaps where the real shapes do not
        /// touch, unlike Unity, which tests the actual shapes.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            SphereCollider sa = this as SphereCollider, sb = other as SphereCollider;
            if (sa != null && sb != null) return (sa.WorldCenter - sb.WorldCenter).magnitude <= sa.WorldRadius + sb.WorldRadius;
            Vector3 amin, amax, bmin, bmax;
            WorldBox(out amin, out amax); other.WorldBox(out bmin, out bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        // The radius times the largest scale of the object.
        internal float WorldRadius
        {
            get
            {
                Vector3 c = WorldCenter;
                float scale = Mathf.Max((transform.TransformPoint(center + Vector3.right) - c).magnitude,
                    Mathf.Max((transform.TransformPoint(center + Vector3.up) - c).magnitude, (transform.TransformPoint(center + Vector3.forward) - c).magnitude));
                return radius * scale;
            }
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (radius * 2f); }

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 r = Vector3.one * WorldRadius;
            min = WorldCenter - r; max = WorldCenter + r;
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 c = WorldCenter, m = origin - c;
            float r = WorldRadius, b = Vector3.Dot(m, dir), q = Vector3.Dot(m, m) - r * r, disc = b * b - q;
            distance = 0f;
            if (q <= 0f || b > 0f || disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }

        internal override Vector3 ClosestWorldPoint(Vector3 p)
        {
            Vector3 c = WorldCenter, d = p - c;
            float r = WorldRadius;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        /// <summary>
        /// The capsule is handled as this box in ray, closest-point and overlap queries, so its
        /// rounded ends count as solid corners, unlike Unity, which uses the true capsule shape.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            float d = radius * 2f, l = Mathf.Max(height, d);
            c = center; s = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
        }
    }

    // Takes the box of its mesh; with none set, the mesh of the object's MeshFilter.
    public partial class MeshCollider : Collider
    {
        Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get
            {
                if (m_Mesh == null) { MeshFilter mf = GetComponent<MeshFilter>(); if (mf != null) m_Mesh = mf.sharedMesh; }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }

        /// <summary>
        /// The mesh is handled as the box of its bounds, so rays and overlaps hit empty space
        /// inside that box, unlike Unity, which tests the mesh's triangles.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            Mesh mesh = sharedMesh;
            c = mesh != null ? mesh.bounds.center : Vector3.zero; s = mesh != null ? mesh.bounds.size : Vector3.zero;
        }
    }

    public partial class Rigidbody : Component
    {
        Vector3 m_Acceleration, m_VelocityChange, m_AngularAcceleration, m_AngularVelocityChange;
        bool m_Sleeping;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Push(force, mode, ref m_Acceleration, ref m_VelocityChange); }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

        // Plain: the torque turns the body as if its inertia were its mass on every axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Push(torque, mode, ref m_AngularAcceleration, ref m_AngularVelocityChange); }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        // Wakes the body. Force and Acceleration act over the next step, Impulse and VelocityChange at once; Force and
        // Impulse are divided by the mass.
        void Push(Vector3 v, ForceMode mode, ref Vector3 acceleration, ref Vector3 change)
        {
            m_Sleeping = false;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) v /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acceleration += v;
            else change += v;
        }

        // The body skips the next step unless a force wakes it.
        public void Sleep() { m_Sleeping = true; }

        static Vector3 Free(Vector3 v, RigidbodyConstraints c, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
        {
            return new Vector3((c & x) != 0 ? 0f : v.x, (c & y) != 0 ? 0f : v.y, (c & z) != 0 ? 0f : v.z);
        }

        internal void Integrate(float dt)
        {
            Vector3 acceleration = m_Acceleration, change = m_VelocityChange, angularAcceleration = m_AngularAcceleration, angularChange = m_AngularVelocityChange;
            m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;
            if (isKinematic || m_Sleeping) { m_Sleeping = false; return; }
            if (useGravity) acceleration += Physics.gravity;
            velocity = Free((velocity + change + acceleration * dt) * Mathf.Max(0f, 1f - drag * dt), constraints,
                RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
            angularVelocity = Free((angularVelocity + angularChange + angularAcceleration * dt) * Mathf.Max(0f, 1f - angularDrag * dt), constraints,
                RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
            // The position moves by velocity times dt with no contact handling, so bodies pass
            // through colliders, unlike Unity, which resolves collisions during the physics step.
            if (velocity.magnitude > 0f) transform.position += velocity * dt;
            float turn = angularVelocity.magnitude;
            if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, angularVelocity / turn) * transform.rotation;
        }
    }
}
