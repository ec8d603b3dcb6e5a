using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using LE_LevelEditor.Example;

/// <summary>
/// The start: plays a level from the data folder as RunScene holds it.
/// dotnet run --project example -- &lt;level&gt; [frames]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Unset, the data folder is the copy of example/data/Elveria beside the program, the
        // folder LevelHandler.GetDataDir cuts from this path.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(AppContext.BaseDirectory, "data", "Android", "data", "com.elveria", "files"));
        }
        LevelHandler.NextLevel = args.Length > 0 ? args[0] : "sample";
        LevelHandler.EditorSaveLevel = LevelHandler.NextLevel;
        int frames = args.Length > 1 ? int.Parse(args[1]) : 300;

        RegisterAccessory();
        BuildRunScene();
        // GoLevel reloads RunScene or VRScene: the engine would load their objects again.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "RunScene" || scene.name == "VRScene") BuildRunScene();
        };
        Host.Run(frames);
        return 0;
    }

    /// <summary>
    /// The objects of RunScene: the main camera, the game object with RealGame and TriggerClickUI,
    /// and the runtime gizmos.
    /// </summary>
    static void BuildRunScene()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 1, -10);

        GameObject game = new GameObject("RealGame");
        game.tag = "RealGame";
        game.AddComponent<TriggerClickUI>();
        game.AddComponent<RealGame>();

        new GameObject("RuntimeGizmos").AddComponent<RuntimeGizmoController>();
    }

    /// <summary>
    /// The "Accessory" prefab: an Accessory with a lit and an unlit child, each with a renderer and
    /// its material (tinted and textured by the Accessory).
    /// </summary>
    public static void RegisterAccessory()
    {
        GameObject acc = new GameObject("Accessory");
        GameObject lit = new GameObject("Lit");
        GameObject unlit = new GameObject("Unlit");
        lit.transform.SetParent(acc.transform, false);
        unlit.transform.SetParent(acc.transform, false);
        List<Renderer> renderers = new List<Renderer>();
        foreach (GameObject child in new[] { lit, unlit })
        {
            child.AddComponent<MeshFilter>();
            MeshRenderer renderer = child.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            renderers.Add(renderer);
        }
        unlit.SetActive(false);

        Accessory a = acc.AddComponent<Accessory>();
        SetField(a, "obj_lit", lit);
        SetField(a, "obj_unlit", unlit);
        SetField(a, "obj_renderers", renderers);
        SetField(a, "obj_backsides", new List<FlipTexture>());
        Resources.Register("Accessory", acc);
    }

    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
