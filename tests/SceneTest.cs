using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine scene, a device folder of its own (the Android tree and the
/// "Elveria" data folder beside it) and LevelHandler's cross-level state cleared.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string Root;
    protected readonly string DataDir;

    protected SceneTest()
    {
        Root = Path.Combine(Path.GetTempPath(), "elveria-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Root + "/Android/data/test/files");
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Root + "/StreamingAssets");
        DataDir = Path.Combine(Root, "Elveria");
        Directory.CreateDirectory(DataDir);
        Directory.CreateDirectory(Root + "/StreamingAssets");
        Host.Reset();
        LevelHandler.TitleDataReset();
        LevelHandler.WasVR = LevelHandler.flipVRHands = false;
        LevelHandler.NextLevel = LevelHandler.EditorSaveLevel = "";
    }

    /// <summary>The main camera, 10 units back from the origin and looking at it.</summary>
    protected static Camera MainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.AddComponent<Camera>();
    }

    /// <summary>An object as a level holds it: a RunLUA that runs its script at Start.</summary>
    protected static RunLUA Scripted(string name, string lua, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        RunLUA run = go.AddComponent<RunLUA>();
        run.script = lua;
        run.RunScript = true;
        return run;
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
