/*
 * Checks Lua calls for 3D text, camera and fog, files and web text, and player and app settings.
 * Each test builds objects, attaches components, steps the host, then reads Lua globals and Unity
 * or LevelHandler state. One test needs the engine's state as a host has it before its first
 * frame, so it loads fresh copies of the assemblies into a collectible AssemblyLoadContext and
 * calls a static method in them through reflection. The web test serves its two answers from a
 * local HttpListener on a free loopback port.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Lua scripts that show and keep things: 3D text, camera and fog, files, web text and
/// encodings, player and app settings.
/// </summary>
public class LuaDisplayTests : SceneTest
{
    [Fact]
    public void TextLabelTakesWhatTheScriptSets()
    {
        // The label is a separate child carrying FaceTo. The text calls reach it through m_Text
        // and m_TextObj, which are wired up before the first step.
        MainCamera();
        GameObject label = new GameObject("label");
        label.AddComponent<FaceTo>();
        // floatingText spawns an object of its own, found below as FloatingText2, with the given
        // text at (1,2,3).
        RunLUA sign = Scripted("sign", @"obj.set3DText('Hello') obj.set3DTextColor('1,0,0,1') obj.set3DTextSize(30)
            obj.set3DTextOffset('0,2,0') obj.set3DTextScale('2,2,2') obj.set3DTextEuler('0,90,0') obj.floatingText('pop', '1,2,3')
            got = obj.get3DText() .. ';' .. obj.get3DTextColor() .. ';' .. obj.get3DTextSize() .. ';' .. obj.get3DTextOffset()");
        label.transform.SetParent(sign.transform, false);
        sign.m_Text = label.AddComponent<TextMesh>();
        sign.m_TextObj = label;
        Host.Run(2);

        Assert.Equal("Hello;1,0,0,1;30;0,2,0", sign.CheckVariable("got"));
        // The label's yaw is rounded to absorb float noise: 90 after set3DTextEuler, and 180 once
        // reset3DTextAngle runs.
        Assert.Equal((new Vector3(2, 2, 2), 90f), (label.transform.localScale, Mathf.Round(label.transform.eulerAngles.y)));
        GameObject pop = GameObject.Find("FloatingText2");
        Assert.Equal(("pop", new Vector3(1, 2, 3)), (pop.GetComponent<TextMesh>().text, pop.transform.position));

        sign.ExecuteScript("obj.reset3DTextAngle() obj.set3DTextColor('0,0,1')", false, false);
        Host.Step();
        Assert.Equal(180f, Mathf.Round(label.transform.eulerAngles.y));
        // Three values keep the label opaque, as for a trail.
        Assert.Equal(new Color(0, 0, 1, 1), label.GetComponent<TextMesh>().color);
    }

    [Fact]
    public void CameraAndFogTakeWhatTheScriptSets()
    {
        // cam2 is tagged Special so trySetCam can switch the script over to it. After that,
        // setCamEnabled and setCamOrtho act on cam2, and cam keeps its settings.
        Camera cam = MainCamera();
        GameObject other = new GameObject("Cam2");
        other.tag = "Special";
        Camera cam2 = other.AddComponent<Camera>();
        // getWebCams joins these device names with commas.
        WebCamTexture.SetDevices("front", "back");
        RunLUA r = Scripted("viewer", @"obj.setCamOrtho(true) obj.setCamOrthoSize(7) obj.setCamFOV(40)
            obj.setCamViewPort('0,0,0.5,1') obj.setCamDepth(2) obj.setCamNearClip(0.5) obj.setCamFarClip(50)
            obj.setCamChromaColor('1,0,0') obj.blurCamera(true) obj.enableFog(true) obj.setFogColor('0,0,1')
            obj.setFogStart(5) obj.setFogEnd(9)
            got = tostring(obj.getCamOrtho()) .. ';' .. obj.getCamViewPort() .. ';' .. obj.getFogColor() .. ';' .. obj.getWebCams()
            obj.trySetCam(obj.tryStore('Special')) obj.setCamEnabled(false)");
        Host.Step();

        Assert.Equal("true;0,0,0.5,1;0,0,1,1;front,back", r.CheckVariable("got"));
        Assert.True(cam.orthographic);
        Assert.Equal((7f, 40f, 2f, 0.5f, 50f), (cam.orthographicSize, cam.fieldOfView, cam.depth, cam.nearClipPlane, cam.farClipPlane));
        Assert.Equal((new Color(1, 0, 0), CameraClearFlags.Nothing), (cam.backgroundColor, cam.clearFlags));
        Assert.Equal((true, 5f, 9f), (RenderSettings.fog, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
        Assert.Equal((true, false), (cam.enabled, cam2.enabled));
        r.ExecuteScript("obj.enableFog(false) obj.setCamOrtho(false)", false, false);
        // enableFog changes RenderSettings rather than a camera, so it works whichever camera the
        // script holds.
        Assert.False(cam2.orthographic || RenderSettings.fog);
    }

    /// <summary>Fresh copies of the engine and the project, as a host has at its start.</summary>
    class FreshStart : AssemblyLoadContext
    {
        /// <summary>
        /// Passing true makes the context collectible, so Unload can free the copies afterwards.
        /// </summary>
        public FreshStart() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(System.AppContext.BaseDirectory, name.Name + ".dll");
            // Loads each assembly found beside the tests as a new copy. xunit assemblies and
            // anything not found there return null, which leaves them to the default context, so
            // the xunit types match the runner's.
            return name.Name.StartsWith("xunit") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
        }
    }

    /// <summary>
    /// Runs inside the fresh copies: the devices are set before any frame has run and must still be
    /// reported after two frames.
    /// </summary>
    static string WebCamsSetBeforeTheFirstFrame()
    {
        WebCamTexture.SetDevices("FrontCam", "USB Cam");
        RunLUA r = Scripted("viewer", "got = ''");
        Host.Run(2);
        r.ExecuteScript("got = obj.getWebCams()", false, false);
        return r.CheckVariable("got");
    }

    [Fact]
    public void DevicesTheHostSetsBeforeTheFirstFrameAreKept()
    {
        FreshStart fresh = new FreshStart();
        // Loads this same test assembly into the fresh context and finds the static method by
        // name. Invoking it uses the new copies of the engine's statics rather than those the
        // other tests share.
        MethodInfo run = fresh.LoadFromAssemblyPath(typeof(LuaDisplayTests).Assembly.Location).GetType(nameof(LuaDisplayTests))
            .GetMethod(nameof(WebCamsSetBeforeTheFirstFrame), BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Equal("FrontCam,USB Cam", run.Invoke(null, null));
        fresh.Unload();
    }

    [Fact]
    public void FilesWebTextAndEncodings()
    {
        Directory.CreateDirectory(Path.Combine(DataDir, "sub"));
        File.WriteAllText(Path.Combine(DataDir, "www.page.htm"), "from file");
        // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
        // HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Serves exactly two requests, for loadWebText and loadWebBytes on the url, both with the
        // same UTF-8 body; GetContext blocks until each request arrives.
        Task.Run(() =>
        {
            HttpListenerContext c = server.GetContext();
            byte[] body = Encoding.UTF8.GetBytes("hé web");
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
            c = server.GetContext();
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        });
        string url = "http://127.0.0.1:" + port + "/page";
        // saveTextLines with true appends after 'first', and loadTextLines reads back 'first,a,b'
        // without the empty line. listFiles('', '*.txt') reports only notes.txt, and s.txt shows
        // up only when sub is listed.
        RunLUA r = Scripted("files", @"obj.saveTextLine('first', 'notes.txt') obj.saveTextLines({'a', '', 'b'}, 'notes.txt', true)
            obj.saveTextLine('x', '../evil.txt') obj.saveTextLine('in sub', 'sub/s.txt')
            got = obj.loadTextLine('notes.txt') .. ';' .. obj.loadTextLines('notes.txt') .. ';' .. obj.listFiles('', '*.txt')
              .. ';' .. obj.listFiles('sub') .. ';' .. obj.loadTextLine('nothing.txt')
            b64 = obj.toBase64('héllo') back = obj.base64ToString(b64)
            utf = #obj.stringToUTF8('ü') .. obj.byteUTF8ToString(obj.stringToUTF8('ü'))
            obj.loadWebText('" + url + "', 'web') obj.loadWebBytes('" + url + "', 'raw') obj.loadWebText('"
            + Path.Combine(DataDir, "www.page.htm") + "', 'file') obj.loadWebText('nothing.txt', 'none')");
        Host.Run(2);

        Assert.Equal("first;first,a,b;notes.txt;s.txt;", r.CheckVariable("got"));
        // The '..' name must not leave evil.txt in Root.
        Assert.False(File.Exists(Path.Combine(Root, "evil.txt")));
        Assert.Equal(("aMOpbGxv", "héllo", "2ü"), (r.CheckVariable("b64"), r.CheckVariable("back"), r.CheckVariable("utf")));
        // raw holds the bytes from loadWebBytes; decoding them must give the same text as
        // loadWebText.
        r.ExecuteScript("bytes = obj.byteUTF8ToString(raw)", false, false);
        // A local file path works with loadWebText, while a name that is neither a URL nor an
        // existing file leaves ''.
        Assert.Equal(("hé web", "hé web", "from file", ""),
            (r.CheckVariable("web"), r.CheckVariable("bytes"), r.CheckVariable("file"), r.CheckVariable("none")));
        // Without a data folder the listing falls back to the current directory.
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Root);
        r.ExecuteScript("here = obj.listFiles('missing', '*.json')", false, false);
        Assert.Equal(string.Join(",", System.Array.ConvertAll(Directory.GetFiles(Directory.GetCurrentDirectory(), "*.json"), Path.GetFileName)),
            r.CheckVariable("here"));
    }

    [Fact]
    public void PlayerAndAppSettingsTakeWhatTheScriptSets()
    {
        GameObject game = new GameObject("RealGame");
        game.tag = "RealGame";
        game.AddComponent<LE_LevelEditor.Example.RealGame>();
        // setVRTeleButton('nope') is not taken, so 'maintrigger' stays; quitApp is checked through
        // Host.QuitCalled.
        RunLUA r = Scripted("settings", @"obj.setPlayerEnabled(false) obj.setPlayerHidden(true) obj.setPlayerColor('1,0,0')
            obj.setVRTeleport(true) obj.setVRTeleButton('maintrigger') obj.setVRTeleButton('nope') obj.enableShadows(false)
            obj.setDebugMode(true) obj.quitApp()
            got = tostring(obj.playerEnabled()) .. tostring(obj.playerHidden()) .. obj.getPlayerColor() .. obj.getVRTeleButton()");
        Host.Run(61);

        Assert.Equal("falsetrue1,0,0,1maintrigger", r.CheckVariable("got"));
        Assert.Equal((false, true, new Color(1, 0, 0, 1)), (LevelHandler.EnablePlayer, LevelHandler.HidePlayer, LevelHandler.playerColor));
        Assert.Equal((true, true, ShadowQuality.Disable, true), (LevelHandler.PlayerVRTeleport, LevelHandler.DoDebug, QualitySettings.shadows, Host.QuitCalled));

        r.ExecuteScript(@"obj.setPlayerEnabled(true) obj.setPlayerHidden(false) obj.setPlayerColor('') obj.setVRTeleport(false)
            obj.enableShadows(true) obj.setDebugMode(false) fps = obj.getFPS()", false, false);
        // After the 61 frames run above, getFPS must read 60.
        Assert.Equal("60", r.CheckVariable("fps"));
        // An empty colour string puts the player colour back to white, and enableShadows(true)
        // gives HardOnly shadows.
        Assert.Equal((true, false, Color.white, ShadowQuality.HardOnly), (LevelHandler.EnablePlayer, LevelHandler.HidePlayer, LevelHandler.playerColor, QualitySettings.shadows));
        // QualitySettings and LevelHandler are shared statics, so the shadow setting and teleport
        // button this test changed are put back.
        QualitySettings.shadows = ShadowQuality.All;
        LevelHandler.vrTeleButton = "";
    }
}
