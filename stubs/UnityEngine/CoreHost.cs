// Stands in for part of the Unity engine (UnityEngine namespace): the player's frame loop (Host, the stand-in's own
// API for the example and the tests), Time, coroutines and yield instructions, life-cycle messages and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public partial class YieldInstruction { }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal bool done;
    }

    // The frame loop the example and the tests drive: Reset, Step, Run, Logs, QuitCalled, Tags, MakeAsset.
    public static partial class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static bool QuitCalled;
        // The tags defined in the project's settings (Unity's built-in ones first); a host may add more. Setting or
        // finding an undefined tag throws, as in Unity.
        public static readonly HashSet<string> Tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera",
            "Player", "GameController", "RealGame", "IsEditor", "VR_Hand_Left", "VR_Hand_Right", "Terrain", "Sun", "Waypoint", "Special", "Switch", "Gizmo" };
        internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();

        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            GameObject.all.Clear();
            pendingDestroys.Clear();
            Resources.registry.Clear();
            AssetBundle.loaded.Clear();
            Logs.Clear();
            QuitCalled = false;
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            SceneManager.Reset();
            Application.ResetLog();
            Android.Permission.granted.Clear();
            Input.InternalReset();
            Physics.InternalReset();
        }

        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Step(dt); }

        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.isActiveAndEnabled && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step, physics advances by the frame's scaled time,
            // fixedDeltaTime is never read, and Time.deltaTime inside FixedUpdate is the frame's
            // value. Unity instead runs zero or more fixed steps per frame, each of
            // fixedDeltaTime, and reports fixedDeltaTime there.
            Send("FixedUpdate");
            Physics.InternalStep(Time.deltaTime);
            Send("Update");
            RunCoroutines(false);
            Send("LateUpdate");
            RunCoroutines(true);
            ApplyDestroys();
            SceneManager.ApplyPending();
            Input.InternalEndFrame();
        }

        // A GameObject that is an asset (prefab): out of the scene, no messages, not found by Find.
        public static void MakeAsset(GameObject go) => ChangeActive(go, () => go.isAsset = true);

        internal static GameObject[] LiveObjects() => GameObject.all.Where(g => !g.destroyed && !g.isAsset).ToArray();

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy) list.AddRange(go.components.OfType<MonoBehaviour>());
            return list;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
        }

        // Messages: found by reflection on the behaviour's class and its bases, any visibility.
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo FindMessage(Type type, string name, int argc)
        {
            if (messageCache.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return messageCache[(type, name, argc)] = found;
        }

        static void Call(MonoBehaviour mb, string name) => Invoke(mb, FindMessage(mb.GetType(), name, 0), null);
        internal static bool CallMessage(MonoBehaviour mb, string name, object value) =>
            Invoke(mb, FindMessage(mb.GetType(), name, value == null ? 0 : 1) ?? FindMessage(mb.GetType(), name, value == null ? 1 : 0), value);
        static bool Invoke(MonoBehaviour mb, MethodInfo m, object value)
        {
            if (m == null) return false;
            object result = null;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            // Any message whose method returns an IEnumerator is started as a coroutine, Update
            // and LateUpdate included, unlike Unity, which runs Start as a coroutine but not
            // Update.
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enableCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb, bool objectInactive)
        {
            if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
            if (objectInactive) mb.StopAllCoroutines();
        }

        // Runs change (activation or reparenting) and sends OnEnable/OnDisable (and a first Awake) where
        // activeInHierarchy changed.
        internal static void ChangeActive(GameObject root, Action change)
        {
            var objects = new List<GameObject>();
            void Collect(Transform t) { objects.Add(t.gameObject); foreach (Transform c in t.children) Collect(c); }
            Collect(root.transform);
            bool[] before = objects.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i].activeInHierarchy == before[i]) continue;
                foreach (MonoBehaviour mb in objects[i].components.OfType<MonoBehaviour>().ToArray())
                    if (before[i]) Deactivate(mb, true); else Activate(mb);
            }
        }

        // Coroutines.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.owner.StopCoroutine(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.owner.StopCoroutine(co);
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = current;
                co.frame = Time.frameCount;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.done || mb.destroyed || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                    if (!endOfFrame && co.frame >= Time.frameCount) continue;
                    if (co.wait is Coroutine other && !other.done) continue;
                    Advance(co);
                }
        }

        // Destroying.
        static void ApplyDestroys()
        {
            while (true)
            {
                var due = pendingDestroys.Where(p => p.at <= Time.time).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.at <= Time.time);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Deactivate(mb, true);
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) if (mb.awoken) Call(mb, "OnDestroy");
                    foreach (Component c in go.components) c.destroyed = true;
                    go.transform.parentValue?.children.Remove(go.transform);
                    go.destroyed = true;
                    GameObject.all.Remove(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m) { Deactivate(m, true); if (m.awoken) Call(m, "OnDestroy"); }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // Instantiate.
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                Object copy = (Object)Blank(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(source, map);
            foreach (var pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform, st = source.transform;
            if (parent != null && !worldStays && pose == null) rt.SetParent(parent, false);
            else
            {
                rt.localPosition = pose?.pos ?? st.position;
                rt.localRotation = pose?.rot ?? st.rotation;
                rt.localScale = st.lossyScale;
                if (parent != null) rt.SetParent(parent, true);
            }
            foreach (GameObject go in map.Values.OfType<GameObject>().ToArray())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Activate(mb);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(true);
            map[src] = dst;
            foreach (Component c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = copy;
                dst.AttachComponent(copy);
            }
            foreach (Transform child in src.transform.children)
            {
                Transform ct = CopyTree(child.gameObject, map).transform;
                ct.parentValue = dst.transform;
                dst.transform.children.Add(ct);
            }
            return dst;
        }

        internal static Transform ReplaceTransform(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.go = go;
            go.components[0] = rt;
            rt.parentValue = old.parentValue;
            if ((object)old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform c in rt.children) c.parentValue = rt;
            old.destroyed = true;
            return rt;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        static object Blank(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            object o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object u) u.id = Object.NextId();
            return o;
        }

        // Engine types copy all their fields; project types copy what Unity serializes (public or
        // [SerializeField], not readonly, of a serializable type). [NonSerialized] fields are never copied.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == engine) return true;
            return t.Assembly != typeof(object).Assembly && t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in d) copy[e.Key] = CopyValue(e.Value, map);
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly || !Serializable(t)) return v;
            object o = Blank(t);
            map[v] = o;
            CopyFields(v, o, map);
            return o;
        }
    }
}
