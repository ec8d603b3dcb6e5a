/*
 * Builds scenes from engine components the way a level file would, filling serialized fields
 * through reflection, then checks what the components do after host steps. Inspector supplies that
 * reflection access and a vector comparison. Painted and Obj make renderers with their own
 * Standard material, and objects that start active or inactive. The tests cover the player
 * controller pieces, objects switched by VR mode or editor presence, follow and copy helpers, and
 * rendering set-up. One test writes static LevelHandler settings and puts them back before it
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>What the engine does when it loads a scene: sets a component's serialized fields.</summary>
static class Inspector
{
    /// <summary>
    /// Looks up an instance field whether it is public or not, so private serialized fields can be
    /// filled as a scene load would fill them.
    /// </summary>
    static System.Reflection.FieldInfo Field(object component, string name) => component.GetType().GetField(name,
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

    /// <summary>
    /// Returns the component so that several fields can be set in one chained expression.
    /// </summary>
    public static T Set<T>(this T component, string field, object value) where T : Component
    {
        Field(component, field).SetValue(component, value);
        return component;
    }

    public static object Get(this Component component, string field) => Field(component, field).GetValue(component);

    /// <summary>
    /// Puts both vectors in the failure message so that a mismatch shows both values.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
}

public class SceneComponentTests : SceneTest
{
    static MeshRenderer Painted(string name, Color color)
    {
        MeshRenderer r = new GameObject(name).AddComponent<MeshRenderer>();
        // Each renderer gets its own new material, so colour changes on one are not read back from
        // another.
        r.material = new Material(Shader.Find("Standard")) { color = color };
        return r;
    }

    static GameObject Obj(string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void PlayerWalksToTheClickAndTakesTheGlobalLook()
    {
        LevelHandler.EnablePlayer = true;
        LevelHandler.HidePlayer = false;
        LevelHandler.showVRBody = LevelHandler.showVRHands = true;
        // The camera stands 10 units above the origin, pitched 90 degrees to look straight down at
        // the ground box.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<CaptureMouse>();
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(5, 0, 0);
        Rigidbody rb = player.AddComponent<Rigidbody>();
        rb.useGravity = false;
        Animator anim = player.AddComponent<Animator>();
        player.AddComponent<ClickNGo>();
        MeshRenderer body = Painted("Body", Color.red), hat = Painted("Hat", Color.red), vrBody = Painted("VRBody", Color.red);
        MeshRenderer hand = Painted("Hand", Color.red);
        // SetPlayerColor receives the body and a second mesh. The first step is expected to copy
        // the body's red into LevelHandler.playerColor.
        player.AddComponent<SetPlayerColor>().Set("m_PlayerBody", body).Set("m_SecondMesh", hat);
        player.AddComponent<ShowHidePlayer>().Set("playerRenderers", new List<MeshRenderer> { body });
        player.AddComponent<VRBodyHide>().Set("Body", vrBody).Set("LeftHand", hand);
        Input.SetMousePosition(new Vector3(960, 540, 0));
        // The mouse button is held down for the first step, which gives ClickNGo a click to walk
        // toward.
        Input.SetMouseButton(0, true);
        Host.Step();
        Assert.Equal(Color.red, LevelHandler.playerColor);

        Input.SetMouseButton(0, false);
        Input.SetKey(KeyCode.Escape, true);
        // The global colour is changed after the first step and must still reach both meshes, so
        // the colour is applied again and not only at start.
        LevelHandler.playerColor = Color.blue;
        LevelHandler.HidePlayer = true;
        LevelHandler.showVRHands = false;
        Host.Run(10);
        // Starting at x = 5, the player must have moved toward the origin within ten steps, with
        // the Animator's Speed above zero while it walks.
        Assert.InRange(player.transform.position.x, 0f, 4.5f);
        Assert.True(anim.GetFloat("Speed") > 0);
        Assert.Equal(Color.blue, body.material.color);
        Assert.Equal(Color.blue, hat.material.color);
        // HidePlayer hides the listed body renderer. With showVRBody still on and showVRHands off,
        // only the hand renderer among the VR parts goes off.
        Assert.False(body.enabled);
        Assert.True(vrBody.enabled);
        Assert.False(hand.enabled);
        // With CaptureMouse on the camera, the cursor ends up locked and hidden.
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);

        LevelHandler.EnablePlayer = false;
        Host.Step();
        // Turning the player off is expected to bring the rigidbody to a stop within one step.
        Inspector.Near(Vector3.zero, rb.velocity);
        // These fields are put back to the values this test began with, because the base
        // constructor does not set them directly.
        LevelHandler.EnablePlayer = true;
        LevelHandler.HidePlayer = false;
        LevelHandler.showVRHands = true;
    }

    [Fact]
    public void VariantsFollowVRModeAndEditorPresence()
    {
        // WasVR being true decides what all four VR components below do.
        LevelHandler.WasVR = true;
        GameObject onIfVR = Obj("a", false), onIfNotVR = Obj("b", false), offIfVR = Obj("c"), offIfNotVR = Obj("d");
        GameObject rig = new GameObject("Rig");
        // Under VR, EnableIfVR turns its object on and DisableIfVR turns its object off. The two
        // NotVR components leave their objects as they started.
        rig.AddComponent<EnableIfVR>().Set("m_Enables", new List<GameObject> { onIfVR });
        rig.AddComponent<EnableIfNotVR>().Set("m_Enables", new List<GameObject> { onIfNotVR });
        rig.AddComponent<DisableIfVR>().Set("m_Disables", new List<GameObject> { offIfVR });
        rig.AddComponent<DisableIfNotVR>().Set("m_Disables", new List<GameObject> { offIfNotVR });
        GameObject playOnly = Obj("EditorPanel");
        playOnly.AddComponent<EditorOnlyObj>();
        // The two panels differ only in whether the IsEditor-tagged object existed when
        // EditorOnlyObj was added. The first panel ends hidden and the second stays shown.
        new GameObject("Editor") { tag = "IsEditor" };
        GameObject inEditor = Obj("EditorPanel2");
        inEditor.AddComponent<EditorOnlyObj>();
        GameObject a = Obj("A"), b = Obj("B");
        // DisableWhen turns a off while b is active.
        rig.AddComponent<DisableWhen>().Set("m_Pairings", new List<DisableAIfB> { new DisableAIfB { a = a, b = b } });
        Host.Step();
        Assert.True(onIfVR.activeSelf);
        Assert.False(onIfNotVR.activeSelf);
        Assert.False(offIfVR.activeSelf);
        Assert.True(offIfNotVR.activeSelf);
        Assert.False(playOnly.activeSelf);
        Assert.True(inEditor.activeSelf);
        Assert.False(a.activeSelf);

        // Once b goes off, a comes back on at the next step, which shows the pairing is checked
        // again every step.
        b.SetActive(false);
        Host.Step();
        Assert.True(a.activeSelf);
    }

    [Fact]
    public void DisableWhenInversePairKeepsAOffWhileBIsOff()
    {
        // With inverse set, a is turned off while b is off. The loop checks that this holds over
        // several steps and does not flip back.
        GameObject a = Obj("A"), b = Obj("B", false);
        new GameObject("Rig").AddComponent<DisableWhen>()
            .Set("m_Pairings", new List<DisableAIfB> { new DisableAIfB { a = a, b = b, inverse = true } });
        for (int i = 0; i < 3; i++)
        {
            Host.Step();
            Assert.False(a.activeSelf);
        }
        b.SetActive(true);
        Host.Step();
        Assert.True(a.activeSelf);
    }

    [Fact]
    public void HelpersFollowAndCopyTheirSources()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera camera = cam.AddComponent<Camera>();
        // The camera stands at z = 10, turned 180 degrees, so it looks along -z toward the origin.
        cam.transform.position = new Vector3(0, 0, 10);
        cam.transform.eulerAngles = new Vector3(0, 180, 0);
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(1, 2, 3);
        target.transform.eulerAngles = new Vector3(0, 90, 0);
        CopyPosition follow = new GameObject("Follow").AddComponent<CopyPosition>();
        follow.setTarget(target);
        // Follow goes to the target plus the offset: (1,2,3) + (0,1,0) = (1,3,3).
        follow.setOffset(new Vector3(0, 1, 0));
        GameObject turner = new GameObject("Turner");
        turner.AddComponent<CopyRotation>().Set("m_target", target);
        // FaceTo and the billboard stay at the origin. FaceTo is expected to point at the camera,
        // along +z, while the billboard takes the camera's own forward, -z.
        FaceTo face = new GameObject("Face").AddComponent<FaceTo>();
        Billiboard board = new GameObject("Board").AddComponent<Billiboard>();
        board.RenderCamera = camera;

        MeshRenderer source = Painted("Source", Color.green);
        // The source's texture scale is (2,1). Both copies are expected to come out with x
        // negated, as (-2,1).
        source.material.mainTextureScale = new Vector2(2, 1);
        MeshRenderer copy = Painted("Copy", Color.white);
        copy.gameObject.AddComponent<CopyMaterial>().Set("copyFrom", source);
        MeshRenderer back = Painted("Back", Color.white);
        FlipTexture flip = back.gameObject.AddComponent<FlipTexture>().Set("copyFrom", source);
        TextMesh label = new GameObject("Label").AddComponent<TextMesh>();
        label.text = "hello";
        TextMesh echo = new GameObject("Echo").AddComponent<TextMesh>();
        echo.gameObject.AddComponent<CopyText>().Set("copyFrom", label);
        MeshRenderer tinted = Painted("Tinted", Color.white);
        // CopyTextColor is expected to carry the TextMesh's yellow onto the material of the
        // renderer on the same object.
        tinted.gameObject.AddComponent<TextMesh>().color = Color.yellow;
        tinted.gameObject.AddComponent<CopyTextColor>();
        GameObject lamp = new GameObject("Lamp");
        // LightRangeFromScale is expected to give a range of 5 for this scale.
        lamp.transform.localScale = new Vector3(0.5f, 3, 3);
        Light light = lamp.AddComponent<Light>();
        lamp.AddComponent<LightRangeFromScale>().Set("m_Light", light);
        Host.Step();

        Inspector.Near(new Vector3(1, 3, 3), follow.transform.position);
        Inspector.Near(target.transform.forward, turner.transform.forward);
        Inspector.Near(new Vector3(0, 0, 1), face.transform.forward);
        Inspector.Near(new Vector3(0, 0, -1), board.transform.forward);
        Assert.Equal(Color.green, copy.material.color);
        Assert.Equal(new Vector2(-2, 1), copy.material.mainTextureScale);
        Assert.Equal(new Vector2(-2, 1), back.material.mainTextureScale);
        Assert.Equal("hello", echo.text);
        Assert.Equal(Color.yellow, tinted.material.color);
        Assert.Equal(5f, light.range, 3);

        // Turning on the Y flip negates y as well, which gives (-2,-1).
        flip.setFlipY(true);
        Host.Step();
        Assert.Equal(new Vector2(-2, -1), back.material.mainTextureScale);
    }

    [Fact]
    public void RenderingHelpersSetUpMirrorDepthNormalsAndDisplays()
    {
        Camera mirrorCam = new GameObject("MirrorCam").AddComponent<Camera>();
        MeshRenderer quad = Painted("Quad", Color.white);
        GameObject mirror = new GameObject("Mirror");
        // CreateMirror is expected to give the mirror camera a render texture 512 wide and to show
        // that same texture on the quad.
        mirror.AddComponent<CreateMirror>().Set("m_Cam", mirrorCam).Set("m_Quad", quad);
        Camera depthCam = new GameObject("DepthCam").AddComponent<Camera>();
        depthCam.gameObject.AddComponent<DepthTexture>();
        Mesh shared = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, normals = new[] { Vector3.forward, Vector3.forward, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
        GameObject sky = new GameObject("Sky");
        // No MeshFilter is added here, yet the next line finds one right after ReverseNormals is
        // added.
        sky.AddComponent<ReverseNormals>();
        MeshFilter filter = sky.GetComponent<MeshFilter>();
        // The mesh is assigned as shared. The asserts read filter.mesh for the reversed copy and
        // check that the shared mesh keeps its forward normals.
        filter.sharedMesh = shared;
        // Two displays exist, so display index 1 is valid and index 2 is past the end.
        Display.displays = new[] { new Display(), new Display() };
        GameObject second = new GameObject("Second");
        second.AddComponent<MultiDisplayCam>().Set("displayNo", 1);
        GameObject third = new GameObject("Third");
        third.AddComponent<MultiDisplayCam>().Set("displayNo", 2);
        Host.Step();

        Assert.NotNull(mirrorCam.targetTexture);
        Assert.Equal(512, mirrorCam.targetTexture.width);
        Assert.Same(mirrorCam.targetTexture, quad.material.mainTexture);
        Assert.Equal(DepthTextureMode.Depth, depthCam.depthTextureMode);
        Inspector.Near(Vector3.back, filter.mesh.normals[0]);
        // Normals are negated and the first two indices of each triangle are swapped, which
        // reverses the winding: {0,1,2} becomes {1,0,2}.
        Assert.Equal(new[] { 1, 0, 2 }, filter.mesh.triangles);
        Inspector.Near(Vector3.forward, shared.normals[0]);
        // A camera set to display 1 activates that display and stays on. One set to display 2,
        // past the end, turns its own object off.
        Assert.True(Display.displays[1].active);
        Assert.True(second.activeSelf);
        Assert.False(third.activeSelf);
    }
}
