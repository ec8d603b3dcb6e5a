/*
 * Checks the Lua calls that change sprites, particles, lights, terrain, sky, lines, trails and
 * decals. Each test writes the input files into the data folder, creates a scripted object,
 * attaches the components it should drive, steps the host, then reads back Lua globals and Unity
 * component state. Components are attached after Scripted and before the first step, so the script
 * must only run once the host steps. A loaded image shows as a width of 1, against the 2x2 of a
 * texture that loaded nothing. Colours travel as comma-separated strings and are read back with
 * four components.
 */
using System;
using System.Globalization;
using System.IO;
using iRobi;
using UnityEngine;
using Xunit;

/// <summary>
/// Lua scripts that change how things look: sprites, particles, lights, terrain,
/// sun and sky, line and trail, decals; images and heightmaps are files the test
/// writes in the data folder.
/// </summary>
public class LookTests : SceneTest
{
    // A valid PNG file of 1x1 pixels (a texture that has not loaded one is 2x2).
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg==");

    /// <summary>
    /// Writes raw bytes under the data folder, where the scripts look up the file names they are
    /// given.
    /// </summary>
    void Write(string name, byte[] bytes) => File.WriteAllBytes(Path.Combine(DataDir, name), bytes);

    [Fact]
    public void SpriteTakesSettingsAndImage()
    {
        Write("pic.png", Png);
        // The getters run after all setters in the same script, so got shows that each value is
        // kept: enabled false, the colour, order 3 and layer Front.
        RunLUA r = Scripted("s", @"obj.enableSprite(false) obj.setSpriteColor('1,0.5,0,1') obj.setSpriteOrder(3)
            obj.setSpriteLayer('Front') obj.loadSprite('pic.png')
            got = tostring(obj.getSpriteEnabled()) .. ';' .. obj.getSpriteColor() .. ';' .. obj.spriteOrder() .. ';' .. obj.spriteLayer()");
        r.m_Sprite = r.gameObject.AddComponent<SpriteRenderer>();
        Host.Run(2);

        Assert.Equal("false;1,0.5,0,1;3;Front", r.CheckVariable("got"));
        // A 1-pixel texture and a 1x1 rect show that loadSprite built the sprite from pic.png.
        Assert.Equal((1, new Rect(0, 0, 1, 1)), (r.m_Sprite.sprite.texture.width, r.m_Sprite.sprite.rect));
    }

    [Fact]
    public void ParticlesTakeSettingsTextureAndMesh()
    {
        Write("pic.png", Png);
        GameObject rock = new GameObject("rock");
        rock.tag = "Special";
        rock.AddComponent<MeshFilter>().mesh = new Mesh { name = "rockMesh" };
        rock.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        // setParticleColor gets three components and getParticleColor returns four, so an alpha of
        // 1 is filled in. tryStore('Special') hands the rock's index to setParticleMesh.
        RunLUA r = Scripted("fx", @"obj.playParticles() obj.setParticleRate(20) obj.setParticleLife(2) obj.setParticleSpeed(3)
            obj.setParticleGravity(0.5) obj.setParticleSize(0.25) obj.setParticleRotation(45) obj.setParticleColor('1,0,0')
            obj.setParticleConeShape(30, 2) obj.setParticleMesh(obj.tryStore('Special')) obj.setParticleTexture('pic.png')
            got = tostring(obj.particlesPlaying()) .. ';' .. obj.getParticleRate() .. ';' .. obj.getParticleLife() .. ';'
              .. obj.getParticleSpeed() .. ';' .. obj.getParticleGravity() .. ';' .. obj.getParticleSize() .. ';'
              .. obj.getParticleRotation() .. ';' .. obj.getParticleColor()
            obj.stopParticles() stopped = tostring(obj.particlesPlaying())");
        r.m_Particles = r.gameObject.AddComponent<ParticleSystem>();
        // Unity adds this renderer along with the ParticleSystem, so it can be fetched before any
        // script runs.
        ParticleSystemRenderer pr = r.GetComponent<ParticleSystemRenderer>();
        Host.Run(2);

        Assert.Equal(("true;20;2;3;0.5;0.25;45;1,0,0,1", "false"), (r.CheckVariable("got"), r.CheckVariable("stopped")));
        Assert.Equal((ParticleSystemShapeType.Cone, 30f, 2f), (r.m_Particles.shape.shapeType, r.m_Particles.shape.angle, r.m_Particles.shape.radius));
        Assert.Equal(ParticleSystemRenderMode.Mesh, pr.renderMode);
        // The renderer gets a mesh derived from the rock's, so its name only has to start with
        // rockMesh, and it must be a different object from the rock's own mesh.
        Assert.StartsWith("rockMesh", pr.mesh.name);
        Assert.NotSame(rock.GetComponent<MeshFilter>().mesh, pr.mesh);
        Assert.Equal(1, pr.sharedMaterial.mainTexture.width);
    }

    [Fact]
    public void LightsOnSelfAndOnAStoredObject()
    {
        Write("pic.png", Png);
        // lamp drives its own light through calls without an index.
        RunLUA lamp = Scripted("lamp", @"obj.setLightActive(false) obj.setLightColor('1,0,0,1') obj.setLightIntensity(2)
            obj.setLightShadow(2) obj.setLightCookie('pic.png') obj.setLightCookieScale(4)
            got = tostring(obj.getLightActive()) .. ';' .. obj.lightColor() .. ';' .. obj.lightIntensity() .. ';'
              .. obj.lightShadow() .. ';' .. obj.lightCookieScale()");
        lamp.m_Light = lamp.gameObject.AddComponent<Light>();
        // An empty script tagged Special; this object only serves as the stored target for switch.
        RunLUA other = Scripted("other", "", "Special");
        other.m_Light = other.gameObject.AddComponent<Light>();
        // The switch has no light of its own.
        RunLUA sw = Scripted("switch", @"i = obj.tryStore('Special') obj.setLightColor('0,1,0,1', i) obj.setLightActive(false, i)
            obj.setLightIntensity(3, i) obj.setLightShadow(1, i) obj.setLightCookie('pic.png', i) obj.setLightCookieScale(2, i)
            got = tostring(obj.getLightActive(i)) .. ';' .. obj.lightColor(i) .. ';' .. obj.lightIntensity(i) .. ';'
              .. obj.lightShadow(i) .. ';' .. obj.lightCookieScale(i) .. ';' .. obj.lightIntensity()");
        Host.Run(2);

        Assert.Equal("false;1,0,0,1;2;2;4", lamp.CheckVariable("got"));
        Assert.Equal("false;0,1,0,1;3;1;2;-1", sw.CheckVariable("got"));
        // Both cookies come from pic.png, one set directly and one through the index.
        Assert.Equal((1, 1), (lamp.m_Light.cookie.width, other.m_Light.cookie.width));
    }

    [Fact]
    public void ColoursReadBackPassInAgainUnderACommaLocale()
    {
        // de-DE writes 0.5 as '0,5', which would split into extra parts in these comma-separated
        // colours. So each getter is fed straight back into a setter under that culture, and the
        // strings must still come out with dots.
        RunLUA r = Scripted("c", @"obj.setSpriteColor('0.5,0.25,0,1') obj.setParticleColor('0.5,0.25,0,1') obj.setLightColor('0.5,0.25,0,1')
            obj.setMeshColor('0.5,0.25,0,1') obj.setSpriteColor(obj.getSpriteColor()) obj.setParticleColor(obj.getParticleColor())
            obj.setLightColor(obj.lightColor()) obj.colorGLTF(obj.getMeshColor())
            obj.set3DTextColor(obj.toColor(0.5,0.25,0,1)) obj.setTrailColor(obj.get3DTextColor()) obj.setFogColor(obj.getTrailColor())
            got = obj.getSpriteColor() .. ';' .. obj.getParticleColor() .. ';' .. obj.lightColor() .. ';' .. obj.getMeshColor()
            got2 = obj.get3DTextColor() .. ';' .. obj.getTrailColor() .. ';' .. obj.getFogColor()");
        r.m_Sprite = r.gameObject.AddComponent<SpriteRenderer>();
        r.m_Particles = r.gameObject.AddComponent<ParticleSystem>();
        r.m_Light = r.gameObject.AddComponent<Light>();
        r.m_Mesh = r.gameObject.AddComponent<MeshRenderer>();
        r.m_Mesh.sharedMaterial = new Material(Shader.Find("Standard"));
        r.m_Text = r.gameObject.AddComponent<TextMesh>();
        r.m_Trail = r.gameObject.AddComponent<TrailRenderer>();
        CultureInfo was = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Only the single step runs under de-DE. The finally restores the culture even if the step
        // throws, so later tests parse numbers as before.
        try { Host.Step(); }
        finally { CultureInfo.CurrentCulture = was; }

        Assert.Equal("0.5,0.25,0,1;0.5,0.25,0,1;0.5,0.25,0,1;0.5,0.25,0,1", r.CheckVariable("got"));
        Assert.Equal("0.5,0.25,0,1;0.5,0.25,0,1;0.5,0.25,0,1", r.CheckVariable("got2"));
    }

    [Fact]
    public void TerrainSunAndSky()
    {
        // A 513x513 heightmap of 16-bit samples, two bytes each, all zero but one.
        byte[] raw = new byte[513 * 513 * 2];
        // Index 2*(row*513 + column) with row 2, column 1: both bytes 0xFF give the largest
        // sample. GetHeights takes x before y, so (1,2) reads that sample and (2,1) a zero one.
        // The full sample comes out as 0.5, matching the 0.5 passed to loadTerrainHeightmap.
        raw[2 * (2 * 513 + 1)] = raw[2 * (2 * 513 + 1) + 1] = 0xFF;
        Write("h.raw", raw);
        foreach (string side in new[] { "f", "b", "l", "r", "u", "d" }) Write(side + ".png", Png);
        GameObject land = new GameObject("land");
        land.tag = "Terrain";
        Terrain terrain = land.AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        GameObject sun = new GameObject("sun");
        sun.tag = "Sun";
        Light sunLight = sun.AddComponent<Light>();
        // setSunAngle with three values sets x, y and z; with one value only x changes, so after
        // 45 the angles read 45,20,30. A shadow strength of 1.5 reads back as 1.
        RunLUA r = Scripted("world", @"obj.showTerrain(false) obj.loadTerrainHeightmap('h.raw', 0.5)
            obj.setSunAngle('10,20,30') three = obj.getSunAngle() obj.setSunAngle(45) one = obj.getSunAngle()
            obj.setSunShadowStrength(1.5) strength = obj.getSunShadowStrength()
            obj.createSky('f.png', 'b.png', 'l.png', 'r.png', 'u.png', 'd.png')");
        Host.Run(2);

        Assert.False(land.activeSelf);
        Assert.Equal((513, 0.5f, 0f), (terrain.terrainData.heightmapResolution, terrain.terrainData.GetHeights(1, 2, 1, 1)[0, 0], terrain.terrainData.GetHeights(2, 1, 1, 1)[0, 0]));
        // Euler angles come back with float noise, so they are rounded before comparing.
        Assert.Equal(("10,20,30", "45,20,30", "1"), (Rounded(r.CheckVariable("three")), Rounded(r.CheckVariable("one")), r.CheckVariable("strength")));
        Assert.Equal(1f, sunLight.shadowStrength);
        Material sky = RenderSettings.skybox;
        // createSky builds a six-sided skybox, and each face must carry a loaded 1-pixel image.
        Assert.Equal("Skybox/6 Sided", sky.shader.name);
        foreach (string prop in new[] { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" })
            Assert.Equal(1, sky.GetTexture(prop).width);
        // showTerrain without an argument turns the terrain back on.
        r.ExecuteScript("obj.showTerrain()", false, false);
        Assert.True(land.activeSelf);
    }

    /// <summary>
    /// Rounds each comma-separated angle to a whole number, so '44.99998,20.00001,30' becomes
    /// '45,20,30'. float.Parse uses the current culture, so this needs '.' as the decimal point.
    /// </summary>
    static string Rounded(string angles) => string.Join(",", Array.ConvertAll(angles.Split(','), a => Math.Round(float.Parse(a)).ToString()));

    [Fact]
    public void LinePointsAndTrail()
    {
        Write("pic.png", Png);
        // After three adds, two sets and removing index 2, two points remain: (9,9,9) and (0,1,0).
        // Reading index 5, past the end, gives an empty string, hence the trailing ';' in got.
        RunLUA r = Scripted("pen", @"obj.addLinePoint('1,2,3') obj.addLinePoint(4, 5, 6) obj.addLinePoint('7,8')
            obj.setLinePoint(0, '9,9,9') obj.setLinePoint(1, 0, 1, 0) obj.removeLinePoint(2)
            got = obj.getLinePointTotal() .. ';' .. obj.getLinePointPos(0) .. ';' .. obj.getLinePointPos(1) .. ';' .. obj.getLinePointPos(5)
            obj.setTrailTime(2) obj.setTrailTexture('pic.png') obj.setTrailTextureStretch(false) obj.setTrailColor('1,0,0,1')
            obj.setTrailSize(0.25) trail = obj.getTrailTime() .. ';' .. obj.getTrailColor() .. ';' .. obj.getTrailSize()");
        r.m_Line = r.gameObject.AddComponent<LineRenderer>();
        r.m_Trail = r.gameObject.AddComponent<TrailRenderer>();
        Host.Run(2);

        Assert.Equal("2;9,9,9;0,1,0;", r.CheckVariable("got"));
        Assert.Equal(new Vector3(0, 1, 0), r.m_Line.GetPosition(1));
        Assert.Equal(2, r.m_Line.positionCount);
        Assert.Equal("2;1,0,0,1;0.25", r.CheckVariable("trail"));
        // setTrailTextureStretch(false) selects Tile mode, setTrailSize sets the end width to
        // 0.25, and the trail material carries the loaded image.
        Assert.Equal((LineTextureMode.Tile, 0.25f, 1), (r.m_Trail.textureMode, r.m_Trail.endWidth, r.m_Trail.sharedMaterial.mainTexture.width));
        // The old line is no longer drawn once cleared.
        r.ExecuteScript("obj.clearLine() n = obj.getLinePointTotal() obj.setTrailColor('0,1,0')", false, false);
        Assert.Equal((0, "0"), (r.m_Line.positionCount, r.CheckVariable("n")));
        // Three values keep the trail opaque.
        Assert.Equal(new Color(0, 1, 0, 1), r.m_Trail.endColor);
    }

    [Fact]
    public void DecalsPaintAndEraseWhatTheRayHits()
    {
        Write("pic.png", Png);
        GameObject wall = new GameObject("wall");
        // A default BoxCollider is a unit cube, so this wall's near face is at z = 4.5 and its
        // left face at x = -0.5.
        wall.transform.position = new Vector3(0, 0, 5);
        wall.AddComponent<BoxCollider>();
        RunLUA r = Scripted("brush", "obj.setDecalGFX('pic.png') obj.setDecalColor('1,0,0') obj.setDecalSize(2) obj.setDecalAngle(30)");
        Host.Run(2);

        // With no arguments, the ray starts from the brush and must hit the wall. The decal
        // records the set image, red, size 2 and angle 30.
        r.ExecuteScript("obj.paintDecal()", false, false);
        UVPaintDecal d = wall.GetComponent<UVPaintDecals>().decals[0];
        Assert.Equal((1, new Color(1, 0, 0, 1), 2f, 30f), (d.texture.width, d.color, d.size, d.angle));
        // On the wall where the ray meets it, facing along the ray.
        Inspector.Near(new Vector3(0, 0, 4.5f), d.position);
        // eraseDecal removes what the ray hits, which leaves the wall's list empty.
        r.ExecuteScript("obj.eraseDecal()", false, false);
        Assert.Empty(wall.GetComponent<UVPaintDecals>().decals);

        // Here the ray starts at (-5,0,5) and points along (1,0,0), so it meets the wall's left
        // face at (-0.5,0,5) and the decal faces +x. With random colour and angle on, the decal
        // takes the brush's current decalColor and decalAngle, which no longer match red and 30.
        r.ExecuteScript("obj.decalRandomColor(true) obj.decalRandomAngle(true) obj.paintDecal(-1, '-5,0,5', '1,0,0')", false, false);
        d = wall.GetComponent<UVPaintDecals>().decals[0];
        Inspector.Near(new Vector3(-0.5f, 0, 5), d.position);
        Inspector.Near(Vector3.right, d.rotation * Vector3.forward);
        Assert.Equal((r.decalColor, r.decalAngle), (d.color, d.angle));
        Assert.NotEqual((new Color(1, 0, 0, 1), 30f), (d.color, d.angle));
    }

    [Fact]
    public void HeightmapOf8BitSamplesIsReadAndAShortOneIsRefused()
    {
        // One byte per sample this time: 513*513 bytes mark an 8-bit file. Byte 513 + 2 is row 1,
        // column 2, read by GetHeights(2, 1), and 51 / 255 gives 0.2.
        byte[] raw = new byte[513 * 513];
        raw[513 + 2] = 51;
        Write("h8.raw", raw);
        // 100 bytes fit neither sample size, so this load is refused.
        Write("short.raw", new byte[100]);
        GameObject land = new GameObject("land");
        land.tag = "Terrain";
        Terrain terrain = land.AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        RunLUA r = Scripted("world", "obj.loadTerrainHeightmap('h8.raw')");
        Host.Run(2);
        Assert.Equal(0.2f, terrain.terrainData.GetHeights(2, 1, 1, 1)[0, 0]);

        r.ExecuteScript("obj.loadTerrainHeightmap('short.raw')", false, false);
        Host.Run(2);
        // After the refused file, the terrain keeps its resolution and the 0.2 height, and the log
        // names the file.
        Assert.Equal((513, 0.2f), (terrain.terrainData.heightmapResolution, terrain.terrainData.GetHeights(2, 1, 1, 1)[0, 0]));
        Assert.Contains(Host.Logs, l => l.Contains("short.raw"));
    }
}
