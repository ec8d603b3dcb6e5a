/*
 * Tests the media and physics parts of the obj API: scripted objects get files from DataDir or a
 * served folder, steps run, and then the Unity components the script set up are checked. Tests
 * that load files step with Host.Run(2) or more before reading results. Fields such as m_Video,
 * m_Animator and m_Mesh are assigned on the RunLUA object before the first step. Wav and Meshed
 * build inputs: a small silent WAV and a one-triangle mesh with a Standard material. The last
 * tests cover missing files and the lookup order of a file name: level folder, then data folder,
 * then web address.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Video and sound, animator, colliders and queries, rigidbodies and world physics, mesh
/// look and materials, imported models; then the rules the loaders rest on.
/// </summary>
public class MediaTests : SceneTest
{
    /// <summary>
    /// The loader tests tell these two images apart only by the loaded texture's width, 1 or 3.
    /// </summary>
    static readonly byte[] Png1x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg==");
    static readonly byte[] Png3x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAABCAYAAAAb4BS0AAAADklEQVR4nGP4z8DwH4YBJuYF+2EsXwgAAAAASUVORK5CYII=");
    /// <summary>
    /// One scene with one node, Hull, at translation 1,0,0 and a mesh with no primitives; the poly
    /// test renames it Duck.
    /// </summary>
    const string Gltf = "{\"asset\":{\"version\":\"2.0\"},\"scene\":0,\"scenes\":[{\"nodes\":[0]}],\"nodes\":[{\"name\":\"Hull\",\"mesh\":0,\"translation\":[1,0,0]}],\"meshes\":[{\"name\":\"hull\",\"primitives\":[]}]}";

    /// <summary>A mono 16-bit PCM WAV file of that many silent samples at 8 kHz.</summary>
    static byte[] Wav(int samples)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // The RIFF size counts the bytes after it: 36 header bytes plus 2 per sample, so 1636 for
        // 800 samples.
        w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
        // Format chunk: size 16, PCM format 1, one channel, 8000 samples a second, 16000 bytes a
        // second, 2-byte frames, 16 bits.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
        // The data size is followed by that many zero bytes, so Wav(800) is 0.1 s of silence.
        w.Write("data".ToCharArray()); w.Write(samples * 2); w.Write(new byte[samples * 2]);
        return m.ToArray();
    }

    /// <summary>A scripted object with a mesh (one triangle, normals up) and a material, as a level cube has.</summary>
    static RunLUA Meshed(string name, string lua)
    {
        RunLUA run = Scripted(name, lua);
        // Upward normals and the index order 0,1,2 give reverseNormals something to flip in both.
        Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
        run.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
        run.m_Mesh = run.gameObject.AddComponent<MeshRenderer>();
        run.m_Mesh.sharedMaterial = new Material(Shader.Find("Standard"));
        return run;
    }

    [Fact]
    public void VideoAndSoundLoadPlayAndTakeSettings()
    {
        File.WriteAllBytes(Path.Combine(DataDir, "clip.mp4"), new byte[] { 0, 0, 0, 24 });
        File.WriteAllBytes(Path.Combine(DataDir, "beep.wav"), Wav(800));
        // The audio settings follow loadAudio in the same script, and the asserts find them all on
        // the source once the load is done.
        RunLUA run = Scripted("screen", "obj.loadVideo('clip.mp4') obj.loopVideo(true) obj.playVideo() obj.loadAudio('beep.wav', true) " +
            "obj.loopAudio(true) obj.setAudioVol(0.5) obj.setAudioPitch(2) obj.setStereoPan(-1) obj.setSpatialBlend(1) obj.setAudioMinDist(2) obj.setAudioMaxDist(9)");
        run.m_Video = run.gameObject.AddComponent<VideoPlayer>();
        Host.Run(2);

        // The video URL is the full path in DataDir, not the bare file name.
        Assert.Equal(Path.Combine(DataDir, "clip.mp4"), run.m_Video.url);
        Assert.True(run.m_Video.isPlaying && run.m_Video.isLooping);
        AudioSource a = run.m_AudioSource;
        // The clip takes the file name without its extension and keeps all 800 samples.
        Assert.Equal(("beep", 800), (a.clip.name, a.clip.samples));
        Assert.True(a.isPlaying && a.loop);
        Assert.Equal((0.5f, 2f, -1f, 1f, 2f, 9f), (a.volume, a.pitch, a.panStereo, a.spatialBlend, a.minDistance, a.maxDistance));
        // After stopVideo both playing checks read false and the volume reads 0.5. Loading
        // beep.wav again without true leaves the source stopped two steps later.
        run.ExecuteScript("obj.stopVideo() s = tostring(obj.videoPlaying()) .. tostring(obj.audioPlaying()) .. obj.getAudioVol() obj.loadAudio('beep.wav')", false, false);
        Assert.Equal("falsefalse0.5", run.CheckVariable("s"));
        Host.Run(2);
        Assert.False(a.isPlaying);
    }

    [Fact]
    public void AnimatorTakesParametersAndReportsItsState()
    {
        RunLUA run = Scripted("dancer", "obj.setAnimBool('walk', true) obj.setAnimNum('speed', 2.5) obj.enableAnimator(false) " +
            "s = tostring(obj.getAnimBool('walk')) .. ',' .. obj.getAnimNum('speed') .. ',' .. tostring(obj.checkAnimName('Run')) .. ',' " +
            ".. tostring(obj.checkAnimName('Idle')) .. ',' .. tostring(obj.checkAnimTag('moving')) .. ',' .. tostring(obj.getAnimEnabled())");
        run.m_Animator = run.gameObject.AddComponent<Animator>();
        // Puts layer 0 in a state named Run and tagged moving, which checkAnimName and
        // checkAnimTag read.
        run.m_Animator.InternalSetState(0, "Run", "moving");
        Host.Step();

        // Parameters still read back after enableAnimator(false), and getAnimEnabled then reports
        // false.
        Assert.Equal("true,2.5,true,false,true,false", run.CheckVariable("s"));
        Assert.True(run.m_Animator.GetBool("walk"));
    }

    [Fact]
    public void CollidersAndQueriesStoreWhatTheyHit()
    {
        // The wall is a unit box at z 5, so its near face is at z 4.5.
        new GameObject("wall").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 5);
        GameObject sensor = new GameObject("sensor");
        sensor.transform.position = new Vector3(0, 0, 2);
        sensor.AddComponent<BoxCollider>().isTrigger = true;
        // eye stands at x 10, clear of the rays run along z from the origin. boxCollider sets
        // center 0,1,0 and size 2,2,2, then collideTrigger and enableCollider leave it a disabled
        // trigger. The first Raycast stores the wall at index 0 and writes the hit point under key
        // hit. Passing true lets the second ray hit the sensor trigger at index 1, and the third,
        // 3 long with triggers off, stops short of the wall and returns -1.
        RunLUA run = Scripted("eye", "obj.boxCollider(true, 0, 1, 0, true, 2, 2, 2) obj.collideTrigger(true) obj.enableCollider(false) " +
            "state = tostring(obj.isTrigger()) .. tostring(obj.getColliderEnabled()) " +
            "wall = obj.Raycast('0,0,0', '0,0,1', 'hit') sensor = obj.Raycast('0,0,0', '0,0,1', true) " +
            "none = obj.Raycast('0,0,0', '0,0,1', 3, '', false, '') near = obj.OverlapSphere('0,0,5', 1, 'Default') " +
            "hit = obj.getDictString('hit') name = obj.getStoredName(sensor)");
        run.transform.position = new Vector3(10, 0, 0);
        Host.Step();

        Assert.Equal("truefalse", run.CheckVariable("state"));
        BoxCollider box = Assert.IsType<BoxCollider>(run.m_Collider);
        Assert.Equal((new Vector3(0, 1, 0), new Vector3(2, 2, 2)), (box.center, box.size));
        // OverlapSphere around the wall gives 0 again, the index the wall already has.
        Assert.Equal(("0", "1", "-1", "0"), (run.CheckVariable("wall"), run.CheckVariable("sensor"), run.CheckVariable("none"), run.CheckVariable("near")));
        Assert.Equal(("0,0,4.5", "sensor"), (run.CheckVariable("hit"), run.CheckVariable("name")));

        run.ExecuteScript("obj.removeCollider()", false, false);
        // The step lets the removal take effect before the checks.
        Host.Step();
        Assert.Null(run.m_Collider);
        Assert.Null(run.GetComponent<BoxCollider>());
        // A mesh on a child gets its collider there, on its own mesh.
        GameObject body = new GameObject("body");
        body.transform.parent = run.transform;
        body.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        run.m_Mesh = body.AddComponent<MeshRenderer>();
        // With the renderer on a child, addCollider builds a MeshCollider from that child's mesh.
        run.ExecuteScript("obj.addCollider()", false, false);
        Assert.NotNull(Assert.IsType<MeshCollider>(run.m_Collider).sharedMesh);
    }

    [Fact]
    public void RigidbodyAndWorldPhysicsMoveTheObject()
    {
        RunLUA run = Scripted("ball", "obj.addRigidbody() obj.setMass(2) obj.useGravity(false) obj.setVelocity(1, 0, 0) obj.addForce('0,4,0') " +
            "obj.rotationConstraints(true, false, true) obj.setGravityDir('0,-2,0') obj.setTimeScale(50) " +
            "s = obj.getMass() .. ';' .. tostring(obj.isGravity()) .. ';' .. obj.gravityDir() .. ';' .. obj.timeScale()");
        // In half a second, a force of 0,4,0 on mass 2 adds 4 × 0.5 / 2 = 1 on y, so velocity
        // becomes 1,1,0 and position 0.5,0.5,0.
        Host.Step(0.5f);

        Rigidbody body = run.m_Rigidbody;
        // setTimeScale(50) reads back as 25, and fixedDeltaTime is 0.5, which is 25 × 0.02.
        Assert.Equal("2;false;0,-2,0;25", run.CheckVariable("s"));
        Assert.Equal(new Vector3(1, 1, 0), body.velocity);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), run.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, body.constraints);
        Assert.Equal((25f, 0.5f), (Time.timeScale, Time.fixedDeltaTime));

        run.ExecuteScript("obj.useGravity(true) obj.setVelocity('0,0,0')", false, false);
        Host.Step(0.02f); // scaled: 0.5 s of gravity (0,-2,0)
        // Gravity adds -2 × 0.5 on y whatever the mass, taking the cleared velocity to 0,-1,0.
        Assert.Equal(new Vector3(0, -1, 0), body.velocity);
    }

    [Fact]
    public void MeshLookAndGlobalMaterials()
    {
        File.WriteAllBytes(Path.Combine(DataDir, "brick.png"), Png1x1);
        RunLUA run = Meshed("cube", "obj.setMeshColor('1,0,0') obj.loadTexture('brick.png') obj.createGlobalMaterial('gold', 'brick.png') obj.reverseNormals()");
        Host.Run(2);

        Material own = run.m_Mesh.material;
        Assert.Equal(new Color(1, 0, 0, 1), own.color);
        Assert.Equal(1, own.mainTexture.width);
        Assert.Equal(1, LevelHandler.getMaterial("gold").mainTexture.width);
        Mesh mesh = run.GetComponent<MeshFilter>().sharedMesh;
        // reverseNormals flips each normal from up to down and swaps the first two indexes of each
        // triangle, so 0,1,2 becomes 1,0,2 and the face turns round.
        Assert.Equal(Vector3.down, mesh.normals[0]);
        Assert.Equal(new[] { 1, 0, 2 }, mesh.triangles);

        run.ExecuteScript("obj.useGlobalMaterial('gold') obj.scaleTexture(2, 3) obj.offsetTexture(0.5, 0.25) " +
            "s = obj.textureScale() .. ';' .. obj.textureOffset() .. ';' .. obj.getMeshColor() obj.deleteGlobalMaterial('gold')", false, false);
        // The mesh's own material takes the global material's name, followed by the instance
        // suffix Unity adds.
        Assert.StartsWith("gold", run.m_Mesh.material.name);
        // Scale 2,3 and offset 0.5,0.25 read back as set, and the colour is still red after the
        // switch to gold.
        Assert.Equal("2,3;0.5,0.25;1,0,0,1", run.CheckVariable("s"));
        Assert.Null(LevelHandler.getMaterial("gold"));
        // A map may be base64 image data; applyToSelf puts the new material on the own mesh.
        run.ExecuteScript("obj.createGlobalMaterial('tin', '', '', '" + Convert.ToBase64String(Png1x1) + "', '', '', true)", false, false);
        Assert.Same(LevelHandler.getMaterial("tin"), run.m_Mesh.sharedMaterial);
        // The base64 image passed in the fourth argument becomes the _BumpMap texture.
        Assert.Equal(1, run.m_Mesh.sharedMaterial.GetTexture("_BumpMap").width);

        // On camera only in front of an enabled camera and inside its view.
        MainCamera();
        run.ExecuteScript("s = tostring(obj.isOnCamera())", false, false);
        run.transform.position = new Vector3(0, 0, -100);
        run.ExecuteScript("s = s .. tostring(obj.isOnCamera())", false, false);
        Assert.Equal("truefalse", run.CheckVariable("s"));
    }

    [Fact]
    public void GltfAndPolyModelsImportAsChildren()
    {
        File.WriteAllText(Path.Combine(DataDir, "ship.gltf"), Gltf);
        // Each served asset is a folder holding its model and an info.json with display name,
        // author and description.
        string assets = Path.Combine(Root, "poly");
        Directory.CreateDirectory(Path.Combine(assets, "duck"));
        File.WriteAllText(Path.Combine(assets, "duck", "duck.gltf"), Gltf.Replace("Hull", "Duck"));
        File.WriteAllText(Path.Combine(assets, "duck", "info.json"), "{\"displayName\":\"Duck\",\"authorName\":\"Ann\",\"description\":\"A yellow duck\"}");
        using PolyServer server = new PolyServer(assets);
        // POLY_API_URL points loadPoly at the local server; finally clears it so it does not carry
        // into other tests.
        Environment.SetEnvironmentVariable("POLY_API_URL", server.Url);
        try
        {
            RunLUA ship = Scripted("ship", "obj.loadGLTF('ship.gltf')");
            ship.transform.position = new Vector3(0, 5, 0);
            RunLUA toy = Scripted("toy", "obj.loadPoly('duck')");
            Host.Run(3);
            ship.ExecuteScript("obj.colorGLTF('0,0,1,1')", false, false);
            toy.ExecuteScript("obj.colorPoly('0,1,0')", false, false);

            // Each model is imported under a child named after the file or asset, with the model's
            // nodes beneath it.
            Transform hull = ship.transform.Find("ship/Hull");
            // The node's x translation of 1 lands at -1, mirrored on x, and is added to the ship's
            // 0,5,0.
            Assert.Equal(new Vector3(-1, 5, 0), hull.position);
            Assert.Equal(new Color(0, 0, 1, 1), hull.GetComponent<MeshRenderer>().material.color);
            // colorPoly sets the _BaseColorFactor colour, while colorGLTF sets the material's main
            // colour.
            Assert.Equal(new Color(0, 1, 0, 1), toy.transform.Find("duck/Duck").GetComponent<MeshRenderer>().material.GetColor("_BaseColorFactor"));
            toy.ExecuteScript("s = obj.polyName() .. '|' .. obj.polyAuthor() .. '|' .. obj.polyDesc()", false, false);
            Assert.Equal("Duck|Ann|A yellow duck", toy.CheckVariable("s"));
            Assert.DoesNotContain(Host.Logs, l => l.Contains("Lua error"));

            // An unknown asset: logged, the last asset's details cleared, no model added.
            toy.ExecuteScript("obj.loadPoly('goose')", false, false);
            Host.Run(2);
            toy.ExecuteScript("s = obj.polyName() .. obj.polyAuthor() .. obj.polyDesc()", false, false);
            Assert.Equal("", toy.CheckVariable("s"));
            Assert.Contains(Host.Logs, l => l.Contains("goose") && l.Contains("404"));
            // The failed load adds no child, so the duck model stays the only one.
            Assert.Equal(1, toy.transform.childCount);
        }
        finally
        {
            Environment.SetEnvironmentVariable("POLY_API_URL", null);
        }
    }

    [Fact]
    public void MissingFilesAreLoggedAndChangeNothing()
    {
        // One missing file for each loader: texture, audio, model and video.
        RunLUA run = Meshed("box", "obj.loadTexture('nope.png') obj.loadAudio('nope.wav', true) obj.loadGLTF('nope.gltf') obj.loadVideo('nope.mp4')");
        run.m_Video = run.gameObject.AddComponent<VideoPlayer>();
        Host.Run(2);

        Assert.Null(run.m_Mesh.material.mainTexture);
        Assert.Null(run.m_AudioSource);
        Assert.Null(run.m_Video.url);
        Assert.Equal(0, run.transform.childCount);
        // Each loader logs once, so four messages contain No file nope.
        Assert.Equal(4, Host.Logs.FindAll(l => l.Contains("No file nope.")).Count);
    }

    [Fact]
    public void LevelFolderBeatsDataFolderAndWebAddressesAreFetched()
    {
        Directory.CreateDirectory(Path.Combine(DataDir, "castle"));
        File.WriteAllBytes(Path.Combine(DataDir, "castle", "pic.png"), Png1x1);
        File.WriteAllBytes(Path.Combine(DataDir, "pic.png"), Png3x1);
        string web = Path.Combine(Root, "web");
        Directory.CreateDirectory(web);
        File.WriteAllBytes(Path.Combine(web, "pic.png"), Png1x1);
        using PolyServer server = new PolyServer(web);
        // With EditorSaveLevel set, the 1-wide copy in DataDir/castle wins over the 3-wide one in
        // DataDir.
        LevelHandler.EditorSaveLevel = "castle";
        RunLUA run = Meshed("board", "obj.loadTexture('pic.png')");
        Host.Run(2);
        Assert.Equal(1, run.m_Mesh.material.mainTexture.width);

        // With no level set, the 3-wide copy in DataDir is used.
        LevelHandler.EditorSaveLevel = "";
        run.ExecuteScript("obj.loadTexture('pic.png')", false, false);
        Host.Run(2);
        Assert.Equal(3, run.m_Mesh.material.mainTexture.width);

        // A full address is fetched from the server, which returns the 1-wide image.
        run.ExecuteScript("obj.loadTexture('" + server.Url + "/files/pic.png')", false, false);
        Host.Run(2);
        Assert.Equal(1, run.m_Mesh.material.mainTexture.width);
    }
}
