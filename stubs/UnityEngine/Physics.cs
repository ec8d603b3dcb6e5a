// Stands in for the Unity engine's physics (Physics, RaycastHit, Collision, LayerMask and their enums): queries against the
// enabled colliders of active objects, a plain integrator for rigidbodies and contact messages, no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public partial struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        // The transform of the rigidbody hit, else of the collider.
        public Transform transform
        {
            get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; }
        }
    }

    // What a collider's object hears about the other collider in OnCollisionEnter/Exit.
    public partial class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public partial struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask() { InternalReset(); }

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 && s_Names[layer] != null ? s_Names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        // Stand-in API: the project settings' layer names (the built-in ones are set by Physics.InternalReset).
        public static void SetLayerName(int layer, string layerName) { s_Names[layer] = layerName; }

        internal static void InternalReset()
        {
            System.Array.Clear(s_Names, 0, 32);
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
        }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static Dictionary<(int, int, bool), (Collider, Collider)> s_Contacts = new Dictionary<(int, int, bool), (Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Every collider the ray enters within maxDistance, nearest first; a collider holding the origin is not hit.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.magnitude == 0f) return hits.ToArray();
            Vector3 dir = direction.normalized;
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
            {
                float distance;
                if (c.RayHit(origin, dir, out distance) && distance <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + dir * distance, distance = distance });
            }
            // Hits are sorted nearest first here, while Unity's RaycastAll returns them in no
            // guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Query(layerMask, queryTriggerInteraction))
                if ((c.ClosestWorldPoint(position) - position).magnitude <= radius) found.Add(c);
            return found.ToArray();
        }

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // One frame of physics: rigidbodies move, then overlapping collider pairs (one at least on a rigidbody, not both on the
        // same one) send OnTrigger* (if either is a trigger) or OnCollision* Enter/Exit to both sides.
        internal static void InternalStep(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);
            List<Collider> all = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) all.Add(c);
            Dictionary<(int, int, bool), (Collider, Collider)> now = new Dictionary<(int, int, bool), (Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { a = all[j]; b = all[i]; }
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.Overlaps(b)) continue;
                    now[(a.GetInstanceID(), b.GetInstanceID(), a.isTrigger || b.isTrigger)] = (a, b);
                }
            // Only Enter and Exit messages are sent here, whereas Unity also sends OnTriggerStay
            // or OnCollisionStay while a contact lasts.
            foreach (var pair in now)
                if (!s_Contacts.ContainsKey(pair.Key)) Send(pair.Value.Item1, pair.Value.Item2, pair.Key.Item3, "Enter");
            foreach (var pair in s_Contacts)
                if (!now.ContainsKey(pair.Key) && Live(pair.Value.Item1) && Live(pair.Value.Item2))
                    Send(pair.Value.Item1, pair.Value.Item2, pair.Key.Item3, "Exit");
            s_Contacts = now;
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Tell(a, b, trigger, phase);
            Tell(b, a, trigger, phase);
        }

        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? other : new Collision(other);
            GameObject go = self.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static void InternalReset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            s_Contacts.Clear();
            LayerMask.InternalReset();
        }
    }
}
