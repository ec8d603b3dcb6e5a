using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Global state that lives across scenes and levels: the level to load, player and VR settings,
/// the cross-level stores, global scripts, groups and materials, and the training database.
/// </summary>
public static class LevelHandler
{
    /// <summary>
    /// Level that RunScene/VRScene loads, the file name without ".txt".
    /// </summary>
    public static string NextLevel = "";
    /// <summary>
    /// Sub-folder of the data folder that holds the current level's files; "" means none.
    /// </summary>
    public static string EditorSaveLevel = "";
    /// <summary>
    /// Set by RealGame once the level's objects are created.
    /// </summary>
    public static bool sceneLoaded;
    /// <summary>
    /// Frames per second, measured by RealGame.
    /// </summary>
    public static int FPS;

    public static bool WasVR;
    public static bool flipVRHands;
    public static bool showVRHands = true;
    public static bool showVRBody = true;
    public static bool defaultVRGrab;
    public static bool rotateVR = true;
    public static bool snapVR = true;
    public static bool PlayerVRTeleport;
    public static string vrTeleButton = "";

    public static bool DoDebug;
    public static bool EnablePlayer = true;
    public static bool HidePlayer;
    public static bool InTestModule;
    public static bool WasInTest;
    public static bool ScriptEditorOpen;
    public static bool ForceUniform;
    public static bool ForceNonUniform;
    public static Color playerColor = Color.white;

    /// <summary>
    /// The tags the project defines; setStoredTag takes the spelling from here.
    /// </summary>
    public static List<string> validTags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera",
        "Player", "GameController", "RealGame", "IsEditor", "VR_Hand_Left", "VR_Hand_Right", "Terrain", "Sun", "Waypoint",
        "Special", "Switch", "Gizmo" };

    private static Dictionary<string, int> ints = new Dictionary<string, int>();
    private static Dictionary<string, string> strings = new Dictionary<string, string>();
    private static Dictionary<string, float> floats = new Dictionary<string, float>();
    private static Dictionary<string, bool> bools = new Dictionary<string, bool>();
    private static Dictionary<string, string> scripts = new Dictionary<string, string>();
    private static Dictionary<string, List<RunLUA>> groups = new Dictionary<string, List<RunLUA>>();
    private static Dictionary<string, Material> materials = new Dictionary<string, Material>();
    private static GameObject terrainObj;
    private static XMDB database = new XMDB();

    /// <summary>
    /// The "Elveria" folder beside the Android tree: persistentDataPath cut at "/Android". With
    /// create set the folder is made when missing. A path without "/Android" gives "".
    /// </summary>
    public static string GetDataDir(bool create = false)
    {
        string root = Application.persistentDataPath;
        int cut = root.IndexOf("/Android");
        if (cut < 0)
        {
            return "";
        }
        string dir = root.Substring(0, cut) + "/Elveria";
        if (create)
        {
            Directory.CreateDirectory(dir);
        }
        return dir;
    }

    /// <summary>
    /// Clears what one run from the title menu leaves behind: stores, scripts, groups, materials
    /// and the cached terrain.
    /// </summary>
    public static void TitleDataReset()
    {
        clearAll();
        scripts.Clear();
        groups.Clear();
        materials.Clear();
        terrainObj = null;
        sceneLoaded = false;
    }

    public static void storeInt(string name, int value) { ints[name] = value; }
    public static int getInt(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
    public static void deleteInt(string name) { ints.Remove(name); }
    public static void storeString(string name, string value) { strings[name] = value; }
    public static string getStr(string name) { return strings.TryGetValue(name, out string v) ? v : ""; }
    public static void deleteStr(string name) { strings.Remove(name); }
    public static void storeFloat(string name, float value) { floats[name] = value; }
    public static float getFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
    public static void deleteFloat(string name) { floats.Remove(name); }
    public static void storeBool(string name, bool value) { bools[name] = value; }
    public static bool getBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    public static void deleteBool(string name) { bools.Remove(name); }

    public static void clearAll()
    {
        ints.Clear();
        strings.Clear();
        floats.Clear();
        bools.Clear();
    }

    /// <summary>
    /// An existing script of that name is replaced only with overwrite.
    /// </summary>
    public static void addScript(string name, string script, bool overwrite)
    {
        if (overwrite || !scripts.ContainsKey(name))
        {
            scripts[name] = script;
        }
    }
    public static string getScript(string name) { return scripts.TryGetValue(name, out string s) ? s : ""; }
    public static void deleteScript(string name) { scripts.Remove(name); }

    public static void addToGroup(string name, RunLUA member)
    {
        if (!groups.TryGetValue(name, out List<RunLUA> list))
        {
            list = new List<RunLUA>();
            groups[name] = list;
        }
        if (!list.Contains(member))
        {
            list.Add(member);
        }
    }

    public static void removeFromGroup(string name, RunLUA member)
    {
        if (groups.TryGetValue(name, out List<RunLUA> list))
        {
            list.Remove(member);
        }
    }

    /// <summary>
    /// The names of the groups that hold member, comma separated.
    /// </summary>
    public static string checkGroups(RunLUA member)
    {
        List<string> names = new List<string>();
        foreach (KeyValuePair<string, List<RunLUA>> g in groups)
        {
            if (g.Value.Contains(member))
            {
                names.Add(g.Key);
            }
        }
        return string.Join(",", names);
    }

    /// <summary>
    /// Runs command in each live member's own Lua context.
    /// </summary>
    public static void sendGroupCommand(string name, string command)
    {
        foreach (RunLUA r in Members(name))
        {
            r.ExecuteScript(command, false, false);
        }
    }

    /// <summary>
    /// Drops the group; its objects stay.
    /// </summary>
    public static void destroyGroup(string name) { groups.Remove(name); }

    /// <summary>
    /// Adds "x,y,z" to each member's position.
    /// </summary>
    public static void moveGroup(string name, string moveAmount)
    {
        Vector3 v = ParseVector(moveAmount);
        foreach (RunLUA r in Members(name)) r.transform.position += v;
    }

    /// <summary>
    /// Turns each member by "x,y,z" Euler degrees.
    /// </summary>
    public static void rotateGroup(string name, string rotateAmount)
    {
        Vector3 v = ParseVector(rotateAmount);
        foreach (RunLUA r in Members(name)) r.transform.eulerAngles += v;
    }

    /// <summary>
    /// Adds "x,y,z" to each member's local scale, as resizeStored does.
    /// </summary>
    public static void scaleGroup(string name, string scaleAmount)
    {
        Vector3 v = ParseVector(scaleAmount);
        foreach (RunLUA r in Members(name)) r.transform.localScale += v;
    }

    public static void addMaterial(string name, Material material) { materials[name] = material; }
    public static Material getMaterial(string name) { return materials.TryGetValue(name, out Material m) ? m : null; }
    public static void removeMaterial(string name) { materials.Remove(name); }

    public static GameObject GetTerrainObj() { return terrainObj; }
    public static void SetTerrainObj(GameObject obj) { terrainObj = obj; }

    /// <summary>
    /// The training database (users, test modules, results, classes) that DebugXML exports.
    /// </summary>
    public static XMDB XMDB() { return database; }

    /// <summary>
    /// Members of a group whose objects still exist; an unknown group has none.
    /// </summary>
    private static List<RunLUA> Members(string name)
    {
        List<RunLUA> live = new List<RunLUA>();
        if (groups.TryGetValue(name, out List<RunLUA> list))
        {
            foreach (RunLUA r in list)
            {
                if (r != null) live.Add(r);
            }
        }
        return live;
    }

    /// <summary>
    /// "x,y,z" as the Lua API writes vectors; fewer than three parts or a bad part gives 0 there.
    /// </summary>
    private static Vector3 ParseVector(string text)
    {
        string[] parts = text.Split(',');
        float x = 0, y = 0, z = 0;
        if (parts.Length > 2)
        {
            float.TryParse(parts[0], out x);
            float.TryParse(parts[1], out y);
            float.TryParse(parts[2], out z);
        }
        return new Vector3(x, y, z);
    }
}
