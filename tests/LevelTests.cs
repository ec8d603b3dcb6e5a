/*
 * Drives whole levels through the example program. Each test writes level JSON, zip archives or
 * bundle text into the data folder, calls Play to run the program for a number of frames, then
 * steers the loaded objects with Lua. It checks logs, scene objects and LevelHandler's static
 * fields. Level, Zip and LevelJson only produce files; nothing is loaded until Play or a Lua call
 * such as GoLevel or downloadZip asks for it. Level changes asked for from Lua only show after
 * more host steps, so each such call is followed by Host.Step or Host.Run before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using LE_LevelEditor.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Levels played as the example plays them: level files in the data folder, RunScene built by the
/// example's entry, Lua run by the level objects.
/// </summary>
public class LevelTests : SceneTest
{
    /// <summary>An ImportRunLUA as a bundle's asset carries it, with settings of its own.</summary>
    public class LampImport : ImportRunLUA
    {
        /// <summary>
        /// The spawned lamp keeps these three values on a plain RunLUA and loses the ImportRunLUA
        /// itself, so changing them here changes what SpawningFromLua expects: an interval of 9 and
        /// a 'lit' log.
        /// </summary>
        public LampImport() { RunScript = true; RunInterval = 9; script = "obj.debugLog('lit')"; }
    }

    /// <summary>
    /// Builds a JSON array with one entry per name, all sharing the Crate resource, the Finish tag,
    /// position (0,1,0), Euler (0,90,0) and scale (1,2,1). With runScript false their 'ran' script
    /// must not log, which LevelFlowFromLua checks at its end. The 90° yaw is why a merged object's
    /// forward comes out as Vector3.right.
    /// </summary>
    static string LevelJson(params string[] names) => JsonSerializer.Serialize(names.Select(n => new { name = n, tag = "Finish",
        resource = "Crate", position = new[] { 0, 1, 0 }, euler = new[] { 0, 90, 0 }, scale = new[] { 1, 2, 1 },
        script = "obj.debugLog('ran')", runScript = false }));

    /// <summary>
    /// Writes &lt;level&gt;.txt into the data folder. A null script gives the plain LevelJson
    /// entries; otherwise a single entry named after the first name carries the script with
    /// runScript true, and any further names are ignored.
    /// </summary>
    void Level(string level, string script, params string[] names)
    {
        File.WriteAllText(Path.Combine(DataDir, level + ".txt"), script == null ? LevelJson(names)
            : JsonSerializer.Serialize(new[] { new { name = names[0], script, runScript = true } }));
    }

    /// <summary>
    /// Creates a new archive holding one entry with the given text. The using declarations dispose
    /// in reverse order, so the writer flushes into the entry before the archive is closed and
    /// written out.
    /// </summary>
    void Zip(string file, string entry, string text)
    {
        using ZipArchive zip = ZipFile.Open(Path.Combine(DataDir, file), ZipArchiveMode.Create);
        using StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open());
        w.Write(text);
    }

    /// <summary>
    /// Runs the example's entry with the level name and frame count as string arguments and
    /// requires exit code 0, so even a missing level must end with 0.
    /// </summary>
    static void Play(string level, int frames = 2) => Assert.Equal(0, Program.Main(new[] { level, frames.ToString() }));

    /// <summary>
    /// Runs extra Lua on the RunLUA of the object found by name. A name that finds nothing ends in
    /// a NullReferenceException rather than a failure value.
    /// </summary>
    static void Lua(string name, string code) =>
        GameObject.Find(name).GetComponent<RunLUA>().ExecuteScript(code, false, false);

    [Fact]
    public void ExamplePlaysItsSampleLevel()
    {
        // Unset, the example plays its own data folder copied beside the program.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Play("sample", 120);
        Assert.Contains("[Greeter] hello from Greeter wearing hat, level loaded: true", Host.Logs);
        Assert.Contains("[Counter - counter] tick 2", Host.Logs);
        Assert.Contains("[Spinner] facing 90", Host.Logs);
        // Its scene takes clicks.
        Lua("Greeter", "obj.boxCollider() function onClick(c) clicked = c end");
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(-2, 0, 0)));
        Input.SetMouseButton(0, true);
        Host.Step();
        Assert.Equal("0", GameObject.Find("Greeter").GetComponent<RunLUA>().CheckVariable("clicked"));
    }

    [Fact]
    public void SpawningFromLua()
    {
        // createObject looks up prefabs by this name, so Crate has to be registered before the
        // level runs.
        Resources.Register("Crate", new GameObject("Crate"));
        Directory.CreateDirectory(Path.Combine(DataDir, "spawn"));
        // The copy in the level's folder is taken before the one in the data folder.
        File.WriteAllText(Path.Combine(DataDir, "props.bundle"), "asset Other");
        // The bundle here is plain text: 'asset Lamp: LampImport' names the Lamp asset and the
        // component type it carries, the LampImport class above.
        File.WriteAllText(Path.Combine(DataDir, "spawn", "props.bundle"), "asset Lamp: LampImport");
        // Three vertices and one face; the child mesh must report exactly these 3 vertices.
        File.WriteAllText(Path.Combine(DataDir, "cube.obj"), "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        // Each spawn call returns the stored index of the new object, so the joined log '0123'
        // shows they were stored in call order. The crate goes to (1,2,3) with UID 7, the Lamp to
        // (0,0,5), a clone of index 0 to (4,0,0), and an OBJ child under index 0.
        Level("spawn", "obj.debugLog(obj.createObject('Crate', 1, 2, 3, 7) .. obj.createAsset('props.bundle', 'Lamp', 0, 0, 5)"
            + " .. obj.cloneObject(0, 4, 0, 0) .. obj.createObjChild(0, 'cube.obj'))", "Spawner");
        Play("spawn", 3);

        Assert.Contains("[Spawner] 0123", Host.Logs);
        List<GameObject> objs = GameObject.Find("Spawner").GetComponent<RunLUA>().storedObjs;
        Assert.Equal(new Vector3(1, 2, 3), objs[0].transform.position);
        Assert.Equal(7, objs[0].GetComponent<ObjUID>().myUID);

        RunLUA lamp = objs[1].GetComponent<RunLUA>();
        // The ImportRunLUA is replaced by a RunLUA carrying its interval and script, and that
        // script runs, logging 'lit' under the spawned object's name.
        Assert.Null(objs[1].GetComponent<ImportRunLUA>());
        Assert.Equal((9f, "obj.debugLog('lit')"), (lamp.RunInterval, lamp.script));
        Assert.Contains("[" + objs[1].name + "] lit", Host.Logs);
        Assert.Equal(new Vector3(0, 0, 5), objs[1].transform.position);

        Assert.NotSame(objs[0], objs[2]);
        Assert.Equal(new Vector3(4, 0, 0), objs[2].transform.position);

        // createObjChild parents under the stored crate, so the child sits at the crate's (1,2,3);
        // the loaded mesh is one level further down, as child 0.
        Assert.Same(objs[0].transform, objs[3].transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), objs[3].transform.position);
        Assert.Equal(3, objs[3].transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh.vertexCount);
    }

    [Fact]
    public void LevelFlowFromLua()
    {
        // Only this level has a script; its log shows LevelLoaded is already true when the start
        // level's script first runs.
        Level("start", "obj.debugLog('loaded ' .. tostring(obj.LevelLoaded()))", "Hub");
        Level("extra", null, "Extra");
        Level("second", null, "Second");
        Zip("third.zip", "third.txt", LevelJson("Third"));
        // A bundle here is a text list of scene paths; GetAssetLevels reports them as bare names,
        // 'a,b,c'.
        File.WriteAllText(Path.Combine(DataDir, "levels.bundle"), "scene Assets/a.unity\nscene Assets/b.unity\nscene Assets/c.unity");
        var scenes = new List<string>();
        // Merged entries use the Crate resource, so giving the prefab a BoxCollider lets the test
        // see that merged objects are built from it.
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>();
        Resources.Register("Crate", crate);
        Play("start");
        // Subscribed after Play, so only loads caused from Lua are recorded: RunScene for GoLevel,
        // VRScene for the zip while WasVR is set, then b.
        SceneManager.sceneLoaded += (s, m) => scenes.Add(s.name);
        Assert.Contains("[Hub] loaded true", Host.Logs);

        // mergeLevel adds Extra beside Hub at once. GoLevel only takes effect after the host runs,
        // which is why Hub is still found here and gone after two frames.
        Lua("Hub", "obj.mergeLevel('extra') obj.debugLog('scenes ' .. obj.GetAssetLevels('levels.bundle')) obj.GoLevel('second')");
        Assert.Contains("[Hub] scenes a,b,c", Host.Logs);
        Assert.True(GameObject.Find("Hub") && GameObject.Find("Extra"));
        Transform extra = GameObject.Find("Extra").transform;
        Assert.Equal((new Vector3(0, 1, 0), new Vector3(1, 2, 1), "Finish"), (extra.position, extra.localScale, extra.tag));
        Assert.NotNull(extra.GetComponent<BoxCollider>());
        Inspector.Near(Vector3.right, extra.forward);
        Host.Run(2);
        Assert.Null(GameObject.Find("Hub"));
        Assert.Equal("second", LevelHandler.NextLevel);

        // With WasVR set, the zipped level is loaded into VRScene rather than RunScene.
        // EditorSaveLevel takes the level name without its .zip extension.
        LevelHandler.WasVR = true;
        Lua("Second", "obj.downloadZip('third.zip', true)");
        Host.Run(2);
        Assert.NotNull(GameObject.Find("Third"));
        Assert.Equal("third", LevelHandler.EditorSaveLevel);

        // A level the bundle lacks leaves the bundle free for the next call.
        Lua("Third", "obj.GoAssetLevel('levels.bundle', 'nowhere')");
        Host.Step();
        Lua("Third", "obj.GoAssetLevel('levels.bundle', 'b')");
        Host.Step();
        Assert.Equal(new[] { "RunScene", "VRScene", "b" }, scenes);
        // Once its scene has loaded, the bundle is free to be read again.
        Scripted("Fourth", "obj.debugLog('again ' .. obj.GetAssetLevels('levels.bundle'))");
        Host.Step();
        Assert.Contains("[Fourth] again a,b,c", Host.Logs);
        // No loaded or merged LevelJson object may have run its script, because every entry there
        // has runScript false.
        Assert.DoesNotContain(Host.Logs, l => l.EndsWith("] ran"));

        // Back in a level, GoToEditor leaves for the editor scene.
        Host.Reset();
        Play("third");
        Lua("Third", "obj.GoToEditor()");
        Host.Step();
        Assert.Equal("LevelEditor", SceneManager.GetActiveScene().name);
        // Leaving for the editor clears sceneLoaded as well as switching the active scene.
        Assert.False(LevelHandler.sceneLoaded);
    }

    [Fact]
    public void MissingOrBadLevelIsLoggedAndLoadsNothing()
    {
        // Not valid JSON, so reading this level has to fail.
        File.WriteAllText(Path.Combine(DataDir, "bad.txt"), "{ not a level");
        // No nope.txt exists; the run must still return 0 and log the missing path.
        Play("nope");
        Assert.Contains(Host.Logs, l => l.StartsWith("Level not found") && l.EndsWith("nope.txt"));
        // stackLevel is reached through the RealGame component on the RealGame-tagged object, and
        // the bad file must be logged as unreadable.
        GameObject.FindWithTag("RealGame").GetComponent<RealGame>().stackLevel("bad");
        Assert.Contains(Host.Logs, l => l.StartsWith("Level bad cannot be read"));
        // Neither the missing level nor the unreadable one may leave a scripted object behind.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RunLUA>());
    }

    [Fact]
    public void ZipsMergeOrAreRefused()
    {
        Level("start", null, "Hub");
        Zip("more.zip", "more.txt", LevelJson("More"));
        // Its only entry is readme.txt with plain text, and the call on it must log that it holds
        // no level.
        Zip("notes.zip", "readme.txt", "hi");
        Zip("only.zip", "only.txt", LevelJson("Only"));
        File.WriteAllText(Path.Combine(DataDir, "broken.zip"), "not a zip");
        Play("start");

        // more.zip with (false, true) merges into this level. notes.zip has no level to load.
        // only.zip with no flags extracts only.txt but loads nothing. broken.zip fails to unzip,
        // and more.txt is refused for not being a .zip.
        Lua("Hub", "obj.downloadZip('more.zip', false, true) obj.downloadZip('notes.zip', true) obj.downloadZip('only.zip')"
            + " obj.downloadZip('broken.zip', true) obj.downloadZip('more.txt', true)");
        Host.Run(2);
        // Merged into this level, no scene change: the existing object stays.
        Assert.True(GameObject.Find("Hub") && GameObject.Find("More"));
        Assert.True(File.Exists(Path.Combine(DataDir, "readme.txt")) && File.Exists(Path.Combine(DataDir, "only.txt")));
        Assert.Null(GameObject.Find("Only"));
        Assert.Contains("[Hub] notes.zip holds no level notes", Host.Logs);
        Assert.Contains(Host.Logs, l => l.StartsWith("[Hub] Unable to unzip"));
        Assert.Contains(Host.Logs, l => l.Contains("must be in a .zip format"));
        // No call switched levels, so NextLevel still names the start level.
        Assert.Equal("start", LevelHandler.NextLevel);
    }
}
