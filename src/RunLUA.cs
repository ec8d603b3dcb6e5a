using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LE_LevelEditor.Example;
using MoonSharp.Interpreter;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a level object's Lua script with MoonSharp. The script sees this object's InData as the
/// Lua global "obj" (obj.debugLog("hi") or obj:debugLog("hi")); a click calls the Lua function
/// onClick(code) and a global message onMessage(data) when the script defines them. A Lua error is
/// logged with the object's name and goes no further.
/// Also ticks the object's timers, runs its tag actions on contacts, keeps a grabbed object on its
/// VR hand and moves a path follower along its waypoints.
/// </summary>
public class RunLUA : MonoBehaviour
{
    [SerializeField]
    public outputType m_DataType;

    [SerializeField]
    public bool RunScript;
    [SerializeField]
    public bool RunEveryInterval;
    /// <summary>
    /// Seconds counted towards the next interval run.
    /// </summary>
    public float waitTime;
    [SerializeField]
    public bool m_RunInLevelEditor;

    [Header("Components")]
    [SerializeField]
    public AudioSource m_AudioSource;
    [SerializeField]
    public Animator m_Animator;
    [SerializeField]
    public MeshRenderer m_Mesh;
    [SerializeField]
    public SpriteRenderer m_Sprite;
    [SerializeField]
    public Collider m_Collider;
    [SerializeField]
    public Rigidbody m_Rigidbody;
    [SerializeField]
    public ParticleSystem m_Particles;
    [SerializeField]
    public TrailRenderer m_Trail;
    [SerializeField]
    public Light m_Light;
    [SerializeField]
    public GameObject m_TextObj;
    [SerializeField]
    public TextMesh m_Text;
    [SerializeField]
    public Camera m_Camera;
    [SerializeField]
    public UnityEngine.Video.VideoPlayer m_Video;
    [SerializeField]
    public LineRenderer m_Line;
    public List<Vector3> m_LinePoints = new List<Vector3>();

    [SerializeField, TextArea(10, 15)]
    public string script = "";

    [SerializeField]
    public float RunInterval = 3;

    /// <summary>
    /// How a main run shows the value the script returns (Void: not at all); same order as
    /// ImportRunLUA.outputType.
    /// </summary>
    public enum outputType
    {
        Void,
        Number,
        Text,
        Bool,
        Vector3,
        Vector2
    }

    [Header("Data")]
    public Dictionary<string, string> storedStrings = new Dictionary<string, string>();
    public Dictionary<string, float> storedNumbers = new Dictionary<string, float>();
    public Dictionary<string, bool> storedBools = new Dictionary<string, bool>();
    public List<GameObject> storedObjs = new List<GameObject>();
    public List<int> storedIndexes = new List<int>();
    public Dictionary<string, LuaTimer> storedTimers = new Dictionary<string, LuaTimer>();
    public Dictionary<string, IfTagDo> tagScripts = new Dictionary<string, IfTagDo>();
    /// <summary>
    /// Objects touching this one; lastCollideObj is the index of the latest, -1 when none.
    /// </summary>
    public List<GameObject> collideObjects = new List<GameObject>();
    public int lastCollideObj = -1;
    public List<GameObject> triggerObjects = new List<GameObject>();
    public int lastTriggerObj = -1;
    public string editorName = "";
    public Dictionary<string, Accessory> myAccessories = new Dictionary<string, Accessory>();
    /// <summary>
    /// True while the script runs at Start.
    /// </summary>
    public bool firstRun;
    public RealGame theGame;
    public RuntimeGizmoController runtimeGizmos;

    [Header("VR, paths, models, decals")]
    public bool m_VRGrab;
    /// <summary>
    /// 1 left hand, 2 right hand, 0 none.
    /// </summary>
    public int m_VRHand;
    public AnimatorStateInfo m_A;
    public Waypoint m_Waypoint = new Waypoint();
    public Follower m_Follower = new Follower();
    public string lastPolyName = "";
    public string lastPolyAuthor = "";
    public string lastPolyDesc = "";
    public Texture2D paintDecal;
    public Color decalColor = Color.white;
    public float decalAngle;
    public float decalSize = 1;
    public bool randomDecalColor;
    public bool randomDecalAngle;

    private InData data;
    private Script lua;

    void Start()
    {
        Init();
        GameObject game = GameObject.FindWithTag("RealGame");
        if (game != null)
        {
            theGame = game.GetComponent<RealGame>();
        }
        runtimeGizmos = FindObjectOfType<RuntimeGizmoController>();

        if (RunScript && MayRun())
        {
            ExecuteScript(script, true, true);
        }
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (RunEveryInterval)
        {
            waitTime += dt;
            if (waitTime >= RunInterval)
            {
                waitTime -= RunInterval;
                if (MayRun())
                {
                    ExecuteScript(script, false, true);
                }
            }
        }

        // A copy, so a done script may add or delete timers.
        foreach (LuaTimer timer in new List<LuaTimer>(storedTimers.Values))
        {
            if (timer.tick(dt) && !string.IsNullOrEmpty(timer.doneScript))
            {
                ExecuteScript(timer.doneScript, false, false);
            }
        }

        MoveFollower(dt);
    }

    /// <summary>
    /// A grabbed object takes its hand's position and rotation after the hands have moved.
    /// </summary>
    void LateUpdate()
    {
        if (m_VRGrab && (m_VRHand == 1 || m_VRHand == 2))
        {
            GameObject hand = GameObject.FindWithTag(m_VRHand == 1 ? "VR_Hand_Left" : "VR_Hand_Right");
            if (hand != null)
            {
                transform.position = hand.transform.position;
                transform.rotation = hand.transform.rotation;
            }
        }
    }

    /// <summary>
    /// Replaces the script; the object starts again with empty Lua globals (its stored data stays).
    /// </summary>
    public void SetScript(string text)
    {
        script = text;
        if (data != null && data.myScript == this)
        {
            NewState();
        }
    }

    public void TriggerRun()
    {
        ExecuteScript(script, false, true);
    }

    public void RunFunction(string name)
    {
        CallFunction(name);
    }

    /// <summary>
    /// A Lua global as text, "" when it is nil.
    /// </summary>
    public string CheckVariable(string name)
    {
        Init();
        DynValue value = lua.Globals.Get(name);
        return value.IsNil() ? "" : value.ToPrintString();
    }

    /// <summary>
    /// Runs a chunk in this object's Lua state. isFirstRun sets firstRun while it runs;
    /// showOutput logs the value it returns as m_DataType says (main runs of the script do, global
    /// scripts, group commands, timers and actions do not).
    /// </summary>
    public void ExecuteScript(string code, bool isFirstRun, bool showOutput)
    {
        Init();
        bool wasFirstRun = firstRun;
        firstRun = isFirstRun;
        try
        {
            DynValue result = lua.DoString(code ?? "");
            if (showOutput)
            {
                ShowOutput(result);
            }
        }
        catch (Exception e)
        {
            LogError(e);
        }
        finally
        {
            firstRun = wasFirstRun;
        }
    }

    /// <summary>
    /// Hands the click code to the script's onClick(code): 0 left, 3 right, 4 middle mouse button,
    /// 1 left and 2 right VR trigger.
    /// </summary>
    public void TriggerClick(int code)
    {
        CallFunction("onClick", code);
    }

    /// <summary>
    /// Hands a message from sendGlobalMessage to the script's onMessage(data).
    /// </summary>
    public void globalMessage(string data)
    {
        CallFunction("onMessage", data);
    }

    /// <summary>
    /// Destroys the component and clears the m_ field that holds it.
    /// </summary>
    public void RemoveComponent(Component component)
    {
        foreach (FieldInfo field in typeof(RunLUA).GetFields())
        {
            if (typeof(Component).IsAssignableFrom(field.FieldType) && ReferenceEquals(field.GetValue(this), component))
            {
                field.SetValue(this, null);
            }
        }
        Destroy(component);
    }

    /// <summary>
    /// Reads the url (http or a file) and sets the Lua global to its text, or to its bytes as a
    /// table of numbers.
    /// </summary>
    public void LoadTextFromWeb(string url, string globalName, bool asBytes)
    {
        StartCoroutine(Load(url, www =>
        {
            Init();
            lua.Globals[globalName] = asBytes ? (object)www.bytes : www.text;
        }));
    }

    //-contacts and tag actions-//

    void OnCollisionEnter(Collision collision)
    {
        Contact(collideObjects, ref lastCollideObj, collision.gameObject, false, true);
    }

    void OnCollisionExit(Collision collision)
    {
        Contact(collideObjects, ref lastCollideObj, collision.gameObject, false, false);
    }

    void OnTriggerEnter(Collider other)
    {
        Contact(triggerObjects, ref lastTriggerObj, other.gameObject, true, true);
    }

    void OnTriggerExit(Collider other)
    {
        Contact(triggerObjects, ref lastTriggerObj, other.gameObject, true, false);
    }

    /// <summary>
    /// Enter adds the object (once) and makes it the last one, then runs the tag actions for this
    /// kind of contact; exit removes it and keeps last on the same object, or on the newest one
    /// left when it was the one removed.
    /// </summary>
    private void Contact(List<GameObject> list, ref int last, GameObject other, bool trigger, bool enter)
    {
        int i = list.IndexOf(other);
        if (enter)
        {
            if (i < 0)
            {
                list.Add(other);
                i = list.Count - 1;
            }
            last = i;
            foreach (IfTagDo action in new List<IfTagDo>(tagScripts.Values))
            {
                if (action.onTrigger == trigger && action.tags.Contains(other.tag))
                {
                    RunLUA target = action.affectSelf ? this : other.GetComponent<RunLUA>();
                    if (target != null)
                    {
                        target.ExecuteScript(action.tagScript, false, false);
                    }
                }
            }
        }
        else if (i >= 0)
        {
            list.RemoveAt(i);
            if (last == i)
            {
                last = list.Count - 1;
            }
            else if (last > i)
            {
                last--;
            }
        }
    }

    //-path following-//

    /// <summary>
    /// Heads for the waypoint currPoint of pathNo at moveSpd; on arrival waits minWait to maxWait
    /// seconds, runs the waypoint's arriveScript on this object, then goes on to the next point.
    /// </summary>
    private void MoveFollower(float dt)
    {
        Follower f = m_Follower;
        if (f == null || !f.isActive)
        {
            return;
        }
        if (f.waitTime > 0)
        {
            f.waitTime -= dt;
            if (f.waitTime <= 0)
            {
                f.waitTime = 0;
                NextPoint();
            }
            return;
        }
        if (f.targetPoint == null)
        {
            f.targetPoint = FindWaypoint(f.pathNo, f.currPoint, 0);
            if (f.targetPoint == null)
            {
                return;
            }
        }

        Vector3 pos = transform.position;
        Vector3 target = f.targetPoint.transform.position;
        Vector3 euler = transform.eulerAngles;
        if (f.forceAng >= 0)
        {
            euler.y = f.forceAng;
        }
        else if (target.x != pos.x || target.z != pos.z)
        {
            euler.y = Mathf.Atan2(target.x - pos.x, target.z - pos.z) * Mathf.Rad2Deg;
        }
        transform.eulerAngles = euler;

        float dist = Vector3.Distance(pos, target);
        float step = f.moveSpd * dt;
        if (dist > step)
        {
            transform.position = pos + (target - pos) * (step / dist);
            return;
        }
        transform.position = target;

        Waypoint point = f.targetPoint.GetComponent<RunLUA>().m_Waypoint;
        f.waitTime = point.maxWait < 0 ? point.minWait : UnityEngine.Random.Range(point.minWait, point.maxWait);
        if (!string.IsNullOrEmpty(point.arriveScript))
        {
            ExecuteScript(point.arriveScript, false, false);
        }
        if (f.waitTime <= 0)
        {
            f.waitTime = 0;
            NextPoint();
        }
    }

    /// <summary>
    /// Steps currPoint forward or back. At the path's end, or at a junction, the path goes on
    /// along the first of endPathsFwd/endPathsBak (a random one with moveRandom), from its lowest
    /// point going forward or its highest going back; the own path at a junction keeps to it.
    /// With nowhere to go the follower stops. Nothing is stepped when a script has already set a
    /// new point (targetPoint cleared).
    /// </summary>
    private void NextPoint()
    {
        Follower f = m_Follower;
        if (f.targetPoint == null)
        {
            return;
        }
        Waypoint point = f.targetPoint.GetComponent<RunLUA>().m_Waypoint;
        f.targetPoint = null;

        int next = f.currPoint + (f.moveForward ? 1 : -1);
        GameObject nextPoint = FindWaypoint(f.pathNo, next, 0);
        List<int> ends = f.moveForward ? point.endPathsFwd : point.endPathsBak;
        if ((nextPoint == null || point.isJunction) && ends != null && ends.Count > 0)
        {
            int path = f.moveRandom ? ends[UnityEngine.Random.Range(0, ends.Count)] : ends[0];
            if (path != f.pathNo || nextPoint == null)
            {
                f.pathNo = path;
                nextPoint = FindWaypoint(path, 0, f.moveForward ? 1 : -1);
            }
        }

        if (nextPoint == null)
        {
            f.isActive = false;
        }
        else
        {
            f.currPoint = nextPoint.GetComponent<RunLUA>().m_Waypoint.pointNo;
        }
    }

    /// <summary>
    /// The active waypoint of the path with that point number (pick 0), or with the lowest (1) or
    /// highest (-1) point number; null when there is none.
    /// </summary>
    private static GameObject FindWaypoint(int path, int point, int pick)
    {
        GameObject found = null;
        int best = 0;
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Waypoint"))
        {
            RunLUA r = g.GetComponent<RunLUA>();
            if (r == null || r.m_Waypoint == null || !r.m_Waypoint.isActive || r.m_Waypoint.pathNo != path)
            {
                continue;
            }
            int p = r.m_Waypoint.pointNo;
            if (pick == 0 ? p == point : found == null || (p - best) * pick < 0)
            {
                found = g;
                best = p;
            }
        }
        return found;
    }

    //-level flow-//

    /// <summary>
    /// Unzips the .zip from the data folder into it; then goes to the level named like the zip
    /// (isLevel, as GoLevel does) or merges it into this one (stackLevel, as mergeLevel does). A
    /// zip without that level file is logged.
    /// </summary>
    public void ExtractLevel(string fileName, bool isLevel, bool stackLevel)
    {
        string dataDir = LevelHandler.GetDataDir(false);
        string zip = Path.Combine(dataDir, fileName);
        if (!File.Exists(zip))
        {
            Debug.LogError(Prefix() + "No level zip " + zip);
            return;
        }
        try
        {
            LightBuzz.Archiver.Archiver.Decompress(zip, dataDir);
        }
        catch (Exception e)
        {
            Debug.LogError(Prefix() + "Unable to unzip " + zip + ": " + e.Message);
            return;
        }
        if (!isLevel && !stackLevel)
        {
            return;
        }
        string level = Path.GetFileNameWithoutExtension(fileName);
        if (!File.Exists(Path.Combine(dataDir, level + ".txt")))
        {
            Debug.LogError(Prefix() + fileName + " holds no level " + level);
            return;
        }
        if (isLevel)
        {
            LevelHandler.NextLevel = level;
            LevelHandler.EditorSaveLevel = level;
            SceneManager.LoadScene(LevelHandler.WasVR ? "VRScene" : "RunScene");
        }
        else
        {
            GameObject game = GameObject.FindWithTag("RealGame");
            RealGame realGame = game != null ? game.GetComponent<RealGame>() : null;
            if (realGame != null)
            {
                realGame.stackLevel(level);
            }
        }
    }

    /// <summary>
    /// Switches VR on and reloads into the VR scene.
    /// </summary>
    public void ForceVR()
    {
        LevelHandler.WasVR = true;
        SceneManager.LoadScene("VRScene");
    }

    //-media, models and materials-//

    /// <summary>
    /// Sets m_Video's url to the named file.
    /// </summary>
    public void ReplaceVideoWithAsset(string name)
    {
        string file = FindAsset(name);
        if (file == "")
        {
            Debug.LogError(Prefix() + "No file " + name);
        }
        else if (m_Video != null)
        {
            m_Video.url = file;
        }
    }

    /// <summary>
    /// Loads the named sound as m_AudioSource's clip (the source is added when missing) and plays
    /// it when playAtStart.
    /// </summary>
    public void ReplaceAudioWithAsset(string name, bool playAtStart)
    {
        LoadAsset(name, www =>
        {
            if (m_AudioSource == null)
            {
                m_AudioSource = gameObject.AddComponent<AudioSource>();
            }
            m_AudioSource.clip = www.GetAudioClip(false);
            if (playAtStart)
            {
                m_AudioSource.Play();
            }
        });
    }

    public void ReplaceTextureWithAsset(string name)
    {
        LoadAsset(name, www => { if (m_Mesh != null) MaterialOf(m_Mesh).mainTexture = www.texture; });
    }

    public void ReplaceSpriteWithAsset(string name)
    {
        LoadAsset(name, www =>
        {
            Texture2D tex = www.texture;
            if (m_Sprite != null)
            {
                m_Sprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        });
    }

    /// <summary>
    /// The texture of the particles' material; nothing without particles.
    /// </summary>
    public void ReplaceParticleWithAsset(string name)
    {
        if (m_Particles == null)
        {
            return;
        }
        LoadAsset(name, www =>
        {
            ParticleSystemRenderer r = m_Particles != null ? m_Particles.GetComponent<ParticleSystemRenderer>() : null;
            if (r != null)
            {
                MaterialOf(r).mainTexture = www.texture;
            }
        });
    }

    public void ReplaceLightCookieWithAsset(string name)
    {
        LoadAsset(name, www => { if (m_Light != null) m_Light.cookie = www.texture; });
    }

    public void ReplaceTrailWithAsset(string name)
    {
        LoadAsset(name, www => { if (m_Trail != null) MaterialOf(m_Trail).mainTexture = www.texture; });
    }

    /// <summary>
    /// The image paintDecal and eraseDecal use.
    /// </summary>
    public void ReplaceDecalWithAsset(string name)
    {
        LoadAsset(name, www => paintDecal = www.texture);
    }

    /// <summary>
    /// Reverses the normals and the triangle winding of the own mesh: a ReverseNormals does it at
    /// its Start.
    /// </summary>
    public void FlipNormals()
    {
        (m_Mesh != null ? m_Mesh.gameObject : gameObject).AddComponent<ReverseNormals>();
    }

    /// <summary>
    /// Registers a new material under name in LevelHandler at once; each map ("" for none) is a
    /// web address, a file, or base64 image data, and fills in when it has loaded.
    /// </summary>
    public void CreateNewMaterial(string name, string texturemap, string metallicmap, string normalmap, string heightmap, string emissionmap, bool applyToSelf)
    {
        Material mat = new Material(Shader.Find("Standard"));
        mat.name = name;
        string[] maps = { texturemap, metallicmap, normalmap, heightmap, emissionmap };
        string[] props = { "_MainTex", "_MetallicGlossMap", "_BumpMap", "_ParallaxMap", "_EmissionMap" };
        for (int i = 0; i < maps.Length; i++)
        {
            string prop = props[i];
            if (string.IsNullOrEmpty(maps[i]))
            {
                continue;
            }
            if (FindAsset(maps[i]) != "")
            {
                LoadAsset(maps[i], www => mat.SetTexture(prop, www.texture));
                continue;
            }
            Texture2D tex = new Texture2D(2, 2);
            byte[] bytes = new byte[maps[i].Length];
            if (Convert.TryFromBase64String(maps[i], bytes, out int length) && tex.LoadImage(bytes.AsSpan(0, length).ToArray()))
            {
                mat.SetTexture(prop, tex);
            }
            else
            {
                Debug.LogError(Prefix() + "No file or image " + maps[i]);
            }
        }
        LevelHandler.addMaterial(name, mat);
        if (applyToSelf && m_Mesh != null)
        {
            m_Mesh.material = mat;
        }
    }

    /// <summary>
    /// A six-sided skybox material from the six images, set as the scene's sky once an image has
    /// loaded.
    /// </summary>
    public void ReplaceSkyWithAsset(string front, string back, string left, string right, string up, string down)
    {
        Material sky = new Material(Shader.Find("Skybox/6 Sided"));
        string[] names = { front, back, left, right, up, down };
        string[] props = { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };
        for (int i = 0; i < names.Length; i++)
        {
            string prop = props[i];
            LoadAsset(names[i], www =>
            {
                sky.SetTexture(prop, www.texture);
                RenderSettings.skybox = sky;
            });
        }
    }

    /// <summary>
    /// Reads a raw heightmap of w by h samples (16-bit little-endian, or 8-bit) into the terrain's
    /// heights, each multiplied by scale.
    /// </summary>
    public void ReplaceTerrainHeights(GameObject terrainObj, string filename, int w, int h, float scale)
    {
        Terrain terrain = terrainObj.GetComponent<Terrain>();
        if (terrain == null || terrain.terrainData == null)
        {
            Debug.LogError(Prefix() + terrainObj.name + " has no terrain");
            return;
        }
        LoadAsset(filename, www =>
        {
            byte[] b = www.bytes;
            int bytesPerSample = b.Length >= w * h * 2 ? 2 : b.Length >= w * h ? 1 : 0;
            if (bytesPerSample == 0)
            {
                Debug.LogError(Prefix() + filename + " is smaller than " + w + "x" + h);
                return;
            }
            float[,] heights = new float[h, w];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int i = y * w + x;
                    float v = bytesPerSample == 2 ? (b[2 * i] | b[2 * i + 1] << 8) / 65535f : b[i] / 255f;
                    heights[y, x] = v * scale;
                }
            }
            terrain.terrainData.heightmapResolution = w;
            terrain.terrainData.SetHeights(0, 0, heights);
        });
    }

    /// <summary>
    /// Imports the .gltf/.glb as a child of this object.
    /// </summary>
    public void TryGLTF(string name)
    {
        LoadAsset(name, www => ImportModel(www, name));
    }

    /// <summary>
    /// Asks the Poly asset service (base address in POLY_API_URL) for the asset, fills
    /// lastPolyName, lastPolyAuthor and lastPolyDesc, then imports its glTF as TryGLTF does.
    /// </summary>
    public void TryPoly(string name)
    {
        string api = Environment.GetEnvironmentVariable("POLY_API_URL");
        if (string.IsNullOrEmpty(api))
        {
            api = "https://poly.googleapis.com/v1";
        }
        string id = name.StartsWith("assets/") ? name.Substring(7) : name;
        StartCoroutine(Load(api.TrimEnd('/') + "/assets/" + id, www =>
        {
            SimpleJSON.JSONNode asset = SimpleJSON.JSON.Parse(www.text);
            if (asset == null || asset["formats"] == null)
            {
                Debug.LogError(Prefix() + "No Poly asset " + name);
                return;
            }
            lastPolyName = (string)asset["displayName"] ?? "";
            lastPolyAuthor = (string)asset["authorName"] ?? "";
            lastPolyDesc = (string)asset["description"] ?? "";
            SimpleJSON.JSONNode formats = asset["formats"];
            for (int i = 0; i < formats.Count; i++)
            {
                string type = formats[i]["formatType"];
                string url = formats[i]["root"]["url"];
                if ((type == "GLTF2" || type == "GLTF") && !string.IsNullOrEmpty(url))
                {
                    // A Poly model's materials hold their colour in _BaseColorFactor, which colorPoly sets.
                    StartCoroutine(Load(url, model =>
                    {
                        foreach (MeshRenderer r in ImportModel(model, url).GetComponentsInChildren<MeshRenderer>())
                        {
                            r.sharedMaterial.SetColor("_BaseColorFactor", r.sharedMaterial.color);
                        }
                    }));
                    return;
                }
            }
            Debug.LogError(Prefix() + "Poly asset " + name + " has no glTF");
        }));
    }

    /// <summary>
    /// A downloaded model is written to a temporary file of the same name first.
    /// </summary>
    private GameObject ImportModel(WWW www, string name)
    {
        string path = FindAsset(name);
        if (!File.Exists(path))
        {
            path = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(name).AbsolutePath));
            File.WriteAllBytes(path, www.bytes);
        }
        GameObject model = Siccity.GLTFUtility.Importer.LoadFromFile(path);
        model.transform.parent = transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        return model;
    }

    /// <summary>
    /// The renderer's own material; one is made for a renderer without any.
    /// </summary>
    private static Material MaterialOf(Renderer r)
    {
        if (r.sharedMaterial == null)
        {
            r.sharedMaterial = new Material(Shader.Find("Standard"));
        }
        return r.material;
    }

    /// <summary>
    /// Finds a named file as Accessory.LoadTexture does: a web address as it is, else in the
    /// current level's folder, else in the data folder; "" when not found.
    /// </summary>
    private string FindAsset(string name)
    {
        string dataDir = LevelHandler.GetDataDir(false);
        if (name.ToLower().Contains("http://") || name.ToLower().Contains("https://"))
        {
            return name;
        }
        if (LevelHandler.EditorSaveLevel != "" && File.Exists(Path.Combine(dataDir, LevelHandler.EditorSaveLevel, name)))
        {
            return Path.Combine(dataDir, LevelHandler.EditorSaveLevel, name);
        }
        if (File.Exists(Path.Combine(dataDir, name)))
        {
            return Path.Combine(dataDir, name);
        }
        return "";
    }

    /// <summary>
    /// Loads the named file through WWW and hands it on; a name not found, or a failed load, is
    /// logged and changes nothing.
    /// </summary>
    private void LoadAsset(string name, Action<WWW> done)
    {
        string file = FindAsset(name);
        if (file == "")
        {
            Debug.LogError(Prefix() + "No file " + name);
            return;
        }
        StartCoroutine(Load(file, done));
    }

    private IEnumerator Load(string url, Action<WWW> done)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(Prefix() + "Unable to load " + url + ": " + www.error);
            }
            else
            {
                done(www);
            }
        }
    }

    //-Lua state-//

    /// <summary>
    /// Makes the InData and the Lua state once (again on a copy made by Instantiate, whose copied
    /// InData belongs to the original).
    /// </summary>
    private void Init()
    {
        if (data != null && data.myScript == this)
        {
            return;
        }
        UserData.RegisterType<InData>();
        data = new InData();
        data.myScript = this;
        data.loadFromScript();
        NewState();
    }

    private void NewState()
    {
        lua = new Script();
        lua.Options.DebugPrint = s => Debug.Log(Prefix() + s);
        lua.Globals["obj"] = data;
    }

    /// <summary>
    /// The level editor stops scripts unless m_RunInLevelEditor.
    /// </summary>
    private bool MayRun()
    {
        return m_RunInLevelEditor || GameObject.FindWithTag("IsEditor") == null;
    }

    private void CallFunction(string name, params object[] args)
    {
        Init();
        DynValue function = lua.Globals.Get(name);
        if (function.Type != DataType.Function)
        {
            return;
        }
        try
        {
            lua.Call(function, args);
        }
        catch (Exception e)
        {
            LogError(e);
        }
    }

    private void ShowOutput(DynValue result)
    {
        if (m_DataType == outputType.Void || result.IsNil())
        {
            return;
        }
        string text;
        if (m_DataType == outputType.Number)
        {
            text = (result.CastToNumber() ?? 0).ToString(CultureInfo.InvariantCulture);
        }
        else if (m_DataType == outputType.Bool)
        {
            text = result.CastToBool() ? "true" : "false";
        }
        else if (m_DataType != outputType.Text && result.Type == DataType.Table)
        {
            List<string> parts = new List<string>();
            foreach (DynValue v in result.Table.Values)
            {
                parts.Add(v.ToPrintString());
            }
            text = string.Join(",", parts);
        }
        else
        {
            text = result.ToPrintString();
        }
        Debug.Log(Prefix() + text);
    }

    private void LogError(Exception e)
    {
        InterpreterException luaError = e as InterpreterException;
        Debug.LogError(Prefix() + "Lua error: " + (luaError != null && luaError.DecoratedMessage != null ? luaError.DecoratedMessage : e.Message));
    }

    /// <summary>
    /// The log prefix debugLog uses: the object's name and, when set, its editor name.
    /// </summary>
    private string Prefix()
    {
        return !string.IsNullOrEmpty(editorName) ? "[" + gameObject.name + " - " + editorName + "] " : "[" + gameObject.name + "] ";
    }
}
