// Stands in for part of the Unity engine (UnityEngine namespace): SceneManager (scene switch at the end of the
// frame), Resources (assets registered by the host) and AssetBundle (a plain text file listing assets and scenes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        public string name { get; internal set; }
    }

    // LoadScene destroys the scene's objects (not those kept by DontDestroyOnLoad) at the end of the frame, sets
    // the active scene name and raises sceneLoaded, where the host builds the new scene's objects.
    public static partial class SceneManager
    {
        static string activeName = "", pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = activeName };
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }

        internal static void Reset() { activeName = ""; pending = null; sceneLoaded = null; }

        internal static void ApplyPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in Host.LiveObjects())
                if ((object)go.transform.parent == null && !go.dontDestroyOnLoad) Host.DestroyNow(go);
            activeName = name;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public partial class TextAsset : Object { public string text { get; set; } = ""; }

    public static partial class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        // Stand-in API for the host: makes asset the thing Resources.Load(path) returns; a GameObject becomes an
        // asset (prefab) out of the scene.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Host.MakeAsset(go);
            registry[path] = asset;
        }

        public static Object Load(string path) => registry.TryGetValue(path, out Object o) && o ? o : null;
        // MoonSharp's script loader asks for the Lua text assets under a folder when it finds the engine.
        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            registry.Where(kv => kv.Key.StartsWith(path) && systemTypeInstance.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToArray();

        // Every object of that type, inactive ones and assets included.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed) continue;
                if (go is T g) list.Add(g);
                list.AddRange(go.components.OfType<T>());
            }
            list.AddRange(registry.Values.OfType<T>().Where(o => !(o is GameObject) && o).Except(list));
            return list.ToArray();
        }
    }

    // An AssetBundle file is text: each line is "scene <path>" or "asset <name>", an asset optionally followed by
    // ": Type1, Type2", component types added to the blank GameObject of that name.
    public partial class AssetBundle : Object
    {
        internal static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly List<string> scenes = new List<string>();
        readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        string file;

        public bool isStreamedSceneAssetBundle => scenes.Count > 0;

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle { file = full, name = Path.GetFileName(path) };
            foreach (string raw in File.ReadAllLines(full))
            {
                string line = raw.Trim();
                if (line.StartsWith("scene ")) bundle.scenes.Add(line.Substring(6).Trim());
                if (!line.StartsWith("asset ")) continue;
                string[] parts = line.Substring(6).Split(':');
                var go = new GameObject(parts[0].Trim());
                Host.MakeAsset(go);
                if (parts.Length > 1)
                    foreach (string typeName in parts[1].Split(',').Select(s => s.Trim()).Where(s => s != ""))
                        go.AddComponent(FindType(typeName));
                bundle.assets[go.name] = go;
            }
            loaded[full] = bundle;
            return bundle;
        }

        static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
            ?? throw new ArgumentException("Unknown component type in asset bundle: " + name);

        public Object LoadAsset(string name) => assets.TryGetValue(name, out GameObject go) ? go : null;
        public Object LoadAsset(string name, Type type) => type.IsInstanceOfType(LoadAsset(name)) ? LoadAsset(name) : null;
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public string[] GetAllScenePaths() => scenes.ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(file);
            if (unloadAllLoadedObjects) foreach (GameObject go in assets.Values) Host.DestroyNow(go);
        }
    }
}
