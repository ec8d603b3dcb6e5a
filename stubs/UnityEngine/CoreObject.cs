// Stands in for part of the Unity engine (UnityEngine namespace): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with instance ids, "destroyed equals null", deferred Destroy, Instantiate and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }

    public partial class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public partial class Object
    {
        static int lastId;
        [NonSerialized] internal int id;
        [NonSerialized] internal bool destroyed;
        string objectName = "";

        public Object() { id = NextId(); }
        internal static int NextId() => ++lastId;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Destroy takes effect at the end of the frame (Host.Step), or after t seconds.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Host.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child marks its root instead, so the whole hierarchy is kept. Unity applies
            // DontDestroyOnLoad only to root objects and warns for others.
            if ((object)go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // Objects on active GameObjects of the scene only.
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                list.AddRange(go.components.OfType<T>());
            }
            return list.ToArray();
        }

        // Instantiate: a deep copy of a GameObject (children, components, their fields); references to objects
        // inside the copied hierarchy point at the copies.
        public static Object Instantiate(Object original) => Host.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Host.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
    }

    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset, dontDestroyOnLoad;
        bool activeSelfValue = true;
        string tagValue = "Untagged";
        int layerValue;

        internal GameObject(bool bare) { all.Add(this); }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(true) { this.name = name; AttachComponent(new Transform()); }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeInTree && !transform.root.gameObject.isAsset;
        bool activeInTree => activeSelfValue && ((object)transform.parent == null || transform.parent.gameObject.activeInTree);
        public int layer { get => layerValue; set => layerValue = value; }
        public string tag
        {
            get => tagValue;
            set { if (!Host.Tags.Contains(value)) throw new UnityException("Tag: " + value + " is not defined."); tagValue = value; }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            Host.ChangeActive(this, () => activeSelfValue = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                return Host.ReplaceTransform(this);
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Host.Activate(mb);
            return c;
        }
        internal void AttachComponent(Component c) { c.go = this; components.Add(c); }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Collect(GameObject go)
            {
                list.AddRange(go.GetComponents<T>());
                foreach (Transform child in go.transform.children) if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject);
            }
            if (includeInactive || activeInTree) Collect(this);
            return list.ToArray();
        }

        // Calls the method of that name (0 or 1 parameter) on each MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Host.CallMessage(mb, methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && (object)t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!name.StartsWith("/") || (object)t == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (!Host.Tags.Contains(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
            return Host.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
    }

    public partial class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy)
                {
                    if (value) Host.Activate(mb); else Host.Deactivate(mb, false);
                }
            }
        }
        public bool isActiveAndEnabled => enabledValue && go != null && go.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) StopCoroutine(c); }
    }
}
