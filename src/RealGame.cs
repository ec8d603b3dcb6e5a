using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LE_LevelEditor.Example
{
    /// <summary>
    /// The game object of RunScene/VRScene (tagged "RealGame"): loads LevelHandler.NextLevel from
    /// the data folder at Start, merges further levels into the current one, goes back to the
    /// editor and measures the frame rate.
    /// A level is "&lt;data folder&gt;/&lt;name&gt;.txt", a JSON array with one entry per object.
    /// </summary>
    public class RealGame : MonoBehaviour
    {
        /// <summary>
        /// One object of a level file. position, euler and scale are [x, y, z]; resource names a
        /// Resources prefab, "" for an empty object.
        /// </summary>
        public class LevelObject
        {
            public string name = "";
            public string tag = "";
            public string resource = "";
            public float[] position;
            public float[] euler;
            public float[] scale;
            public string editorName = "";
            public string script = "";
            public bool runScript = true;
        }

        [SerializeField] private string m_EditorScene = "LevelEditor";

        private int fpsFrames;
        private float fpsTime;

        void Start()
        {
            LevelHandler.sceneLoaded = false;
            stackLevel(LevelHandler.NextLevel);
            LevelHandler.sceneLoaded = true;
        }

        void Update()
        {
            fpsFrames++;
            fpsTime += Time.unscaledDeltaTime;
            if (fpsTime >= 1f)
            {
                LevelHandler.FPS = Mathf.RoundToInt(fpsFrames / fpsTime);
                fpsFrames = 0;
                fpsTime = 0;
            }
        }

        void OnDestroy()
        {
            LevelHandler.sceneLoaded = false;
        }

        /// <summary>
        /// Adds the objects of level to the current level. A missing or unreadable file is logged
        /// and adds nothing.
        /// </summary>
        public void stackLevel(string level)
        {
            string file = Path.Combine(LevelHandler.GetDataDir(false), level + ".txt");
            if (!File.Exists(file))
            {
                Debug.LogError("Level not found: " + file);
                return;
            }
            List<LevelObject> objects;
            try
            {
                objects = JsonConvert.DeserializeObject<List<LevelObject>>(File.ReadAllText(file));
            }
            catch (Exception e)
            {
                Debug.LogError("Level " + level + " cannot be read: " + e.Message);
                return;
            }
            if (objects == null)
            {
                return;
            }
            foreach (LevelObject o in objects)
            {
                if (o != null) CreateObject(o);
            }
        }

        public void GoEditor()
        {
            SceneManager.LoadScene(m_EditorScene);
        }

        private GameObject CreateObject(LevelObject o)
        {
            Vector3 pos = ToVector(o.position, Vector3.zero);
            Quaternion rot = Quaternion.Euler(ToVector(o.euler, Vector3.zero));
            GameObject prefab = null;
            if (!string.IsNullOrEmpty(o.resource))
            {
                prefab = Resources.Load(o.resource) as GameObject;
                if (prefab == null) Debug.LogWarning("Resource not found: " + o.resource);
            }
            GameObject go = prefab != null ? Instantiate(prefab, pos, rot) : new GameObject();
            go.transform.position = pos;
            go.transform.rotation = rot;
            go.transform.localScale = ToVector(o.scale, Vector3.one);
            if (!string.IsNullOrEmpty(o.name)) go.name = o.name;
            if (!string.IsNullOrEmpty(o.tag)) go.tag = o.tag;

            RunLUA lua = go.GetComponent<RunLUA>();
            if (lua == null) lua = go.AddComponent<RunLUA>();
            lua.editorName = o.editorName ?? "";
            lua.script = o.script ?? "";
            lua.RunScript = o.runScript;
            return go;
        }

        private static Vector3 ToVector(float[] v, Vector3 fallback)
        {
            return v != null && v.Length > 2 ? new Vector3(v[0], v[1], v[2]) : fallback;
        }
    }
}
