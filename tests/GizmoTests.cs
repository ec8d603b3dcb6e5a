using UnityEngine;
using UnityEngine.UI;
using Wing.Gizmos;
using Wing.Utils;
using Xunit;

public class GizmoTests : SceneTest
{
    readonly Camera cam;

    public GizmoTests()
    {
        LayerMask.SetLayerName(8, "Gizmos");
        foreach (ESnapType t in new[] { ESnapType.Move, ESnapType.Scale, ESnapType.Rotate }) SnapFactory.Instance.Get(t).Enable = false;
        cam = MainCamera();
    }

    // Presses the mouse on the world point, drags it by delta over a frame and lets go.
    void Drag(Vector3 world, Vector2 delta)
    {
        Host.Run(2);
        Vector3 p = cam.WorldToScreenPoint(world);
        Input.SetMousePosition(p);
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMousePosition(p + (Vector3)delta);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Run(2);
    }

    static bool Shown(string name)
    {
        GizmosManager m = GizmosManager.Instance;
        GizmosBase g = name == "Move" ? m.GetSingleMove() : name == "Scale" ? m.GetSingleScale() : m.GetSingleRotate();
        return g.gameObject.activeSelf;
    }

    [Fact]
    public void LuaPutsGizmosOnItsObjects()
    {
        var ctl = new GameObject("ctl").AddComponent<RuntimeGizmoController>();
        GameObject other = new GameObject("other");
        other.tag = "Player";
        other.transform.position = new Vector3(3, 0, 0);
        RunLUA run = Scripted("box", "obj.moveGizmo()");
        run.transform.position = new Vector3(1, 2, 3);
        Host.Step();
        Assert.Same(run.gameObject, ctl.Target);
        Assert.True(Shown("Move"));
        Assert.Equal(new Vector3(1, 2, 3), GizmosManager.Instance.GetSingleMove().transform.position);

        run.ExecuteScript("obj.rotGizmo()", false, false);
        Assert.True(Shown("Rotate") && !Shown("Move"));
        run.ExecuteScript("obj.scaleGizmo(obj.tryStore('Player'))", false, false);
        Assert.Same(other, ctl.Target);
        Assert.True(Shown("Scale") && !Shown("Rotate"));
        Assert.Equal(new Vector3(3, 0, 0), GizmosManager.Instance.GetSingleScale().transform.position);

        run.ExecuteScript("obj.clearGizmoTarget()", false, false);
        Host.Step();
        Assert.Null(ctl.Target);
        Assert.False(Shown("Scale"));
        run.ExecuteScript("obj.setGizmoTarget()", false, false);
        Assert.Same(run.gameObject, ctl.Target);
    }

    [Fact]
    public void DraggingHandlesMovesScalesAndRotates()
    {
        var ctl = new GameObject("ctl").AddComponent<RuntimeGizmoController>();
        GameObject box = new GameObject("box");
        ctl.moveObj(box);
        // A press on a handle is no click for the player to walk to.
        GameObject player = new GameObject("player");
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<ClickNGo>();
        // At distance 10 the gizmo is half size: the X bar runs from 0.1 to 1 on x. Snapping, each
        // drag is rounded on its own: 0.7 to 1; the gizmo goes along. The square across z moves in x and y.
        SnapFactory.Instance.Get(ESnapType.Move).Enable = SnapFactory.Instance.Get(ESnapType.Scale).Enable = true;
        Drag(new Vector3(0.8f, 0, 0), new Vector2(50, 0));
        Drag(new Vector3(1.8f, 0, 0), new Vector2(50, 0));
        Drag(new Vector3(2.3f, 0.3f, 0), new Vector2(50, 50));
        Assert.Equal(new Vector3(3, 1, 0), box.transform.position);
        Assert.Equal(box.transform.position, GizmosManager.Instance.GetSingleMove().transform.position);
        Assert.Equal(Vector3.zero, player.transform.position);
        // Unsnapped, a drag as far right as down still moves along the X handle.
        SnapFactory.Instance.Get(ESnapType.Move).Enable = false;
        box.transform.position = Vector3.zero;
        ctl.moveObj();
        Drag(new Vector3(0.8f, 0, 0), new Vector2(30, -30));
        Assert.True(box.transform.position.x > 0.1f && box.transform.position.y == 0, box.transform.position.ToString());

        box.transform.position = Vector3.zero;
        ctl.scaleObj();
        Drag(new Vector3(0.8f, 0, 0), new Vector2(-32, 0));
        Drag(new Vector3(0.8f, 0, 0), new Vector2(-32, 0)); // -0.448 to -0.4
        Vector3 s = box.transform.localScale;
        Assert.True(Mathf.Abs(s.x - 0.2f) < 1e-4f && s.y == 1 && s.z == 1, s.ToString());

        ctl.rotObj();
        // The front bar of the Y ring lies along x at z = -0.75; an upward drag turns about y, one
        // degree a pixel, unsnapped.
        Drag(new Vector3(0.4f, 0, -0.75f), new Vector2(0, 25));
        Vector3 e = box.transform.eulerAngles;
        Assert.True(Mathf.Abs(Mathf.Abs(Mathf.DeltaAngle(e.y, 0)) - 25) < 0.01f && e.x == 0 && e.z == 0, e.ToString());
        Assert.Equal(box.transform.rotation, GizmosManager.Instance.GetSingleRotate().transform.rotation);

        // The child of a turned parent: the gizmo takes its world rotation, and the X handle moves it along that.
        GameObject parent = new GameObject("parent");
        parent.transform.eulerAngles = new Vector3(0, 0, 45);
        GameObject child = new GameObject("child");
        child.transform.SetParent(parent.transform, false);
        ctl.moveObj(child);
        Assert.Equal(child.transform.rotation, GizmosManager.Instance.GetSingleMove().transform.rotation);
        Drag(new Vector3(0.57f, 0.57f, 0), new Vector2(30, 30));
        Vector3 c = child.transform.position;
        Assert.True(c.x > 0.1f && Mathf.Abs(c.x - c.y) < 1e-3f, c.ToString());

        // A second controller shows the shared move gizmo: only its box follows. The first, its target
        // cleared, hides that gizmo neither each frame nor on switching; a destroyed one moves nothing.
        var ctl2 = new GameObject("ctl2").AddComponent<RuntimeGizmoController>();
        GameObject box2 = new GameObject("box2");
        ctl2.moveObj(box2);
        Drag(new Vector3(0.8f, 0, 0), new Vector2(30, 0));
        Assert.True(box2.transform.position.x > 0.1f, box2.transform.position.ToString());
        Assert.Equal(c, child.transform.position);
        ctl.clearTarget();
        Host.Step();
        ctl.rotObj(box);
        Assert.True(Shown("Move") && Shown("Rotate"));
        Vector3 p2 = box2.transform.position;
        Object.Destroy(ctl2.gameObject);
        Drag(p2 + new Vector3(0.8f, 0, 0), new Vector2(30, 0));
        Assert.Equal(p2, box2.transform.position);
    }

    [Fact]
    public void SamplePanelSwitchesGizmoAndSnaps()
    {
        GameObject ui = new GameObject("ui");
        Sample sample = ui.AddComponent<Sample>();
        // Turned by its own rotation and its parent's, the box stands square in the world.
        GameObject parent = new GameObject("parent");
        parent.transform.eulerAngles = new Vector3(0, 90, 0);
        sample.Target = new GameObject("box");
        sample.Target.transform.SetParent(parent.transform, false);
        sample.Target.transform.localEulerAngles = new Vector3(0, -90, 0);
        sample.GizmosTypes = ui.AddComponent<Dropdown>();
        sample.GizmosTypes.AddOptions(new System.Collections.Generic.List<string> { "Move", "Scale", "Rotate" });
        sample.SpanToggle = ui.AddComponent<Toggle>();
        sample.Precision = ui.AddComponent<InputField>();
        sample.SnapPanel = new GameObject("snap");
        Host.Step();
        Assert.True(Shown("Move"));
        Assert.Equal(sample.Target.transform.rotation, GizmosManager.Instance.GetSingleMove().transform.rotation);
        Assert.False(sample.SnapPanel.activeSelf);
        Assert.Equal("1", sample.Precision.text);

        sample.GizmosTypes.value = 2;
        Assert.True(Shown("Rotate") && !Shown("Move"));
        Assert.Equal("15", sample.Precision.text);
        sample.Precision.text = "20";
        sample.Precision.text = "abc";
        sample.SpanToggle.isOn = true;
        Assert.True(sample.SnapPanel.activeSelf);
        // 30 degrees of drag snap to 20 with the precision typed in, each drag on its own; bad input
        // left it alone.
        Drag(new Vector3(0.4f, 0, -0.75f), new Vector2(0, 30));
        Drag(new Vector3(0.4f, 0, -0.75f), new Vector2(0, 30));
        Assert.Equal(40f, Mathf.Abs(Mathf.DeltaAngle(sample.Target.transform.eulerAngles.y, 0)), 2);
        sample.Precision.text = "15";
    }

    [Fact]
    public void ViewCubeFaceTurnsCamera()
    {
        GameObject nav = new GameObject("nav");
        GameObject rc = new GameObject("cubeCam");
        rc.transform.position = new Vector3(100, 0, -5);
        var navi = nav.AddComponent<CameraNavigator>();
        navi.RendererCamera = rc.AddComponent<Camera>();
        navi.NaviRoot = new GameObject("root");
        navi.NaviRoot.transform.position = new Vector3(100, 0, 0);
        MeshRenderer first = null;
        for (int i = 0; i < 7; i++)
        {
            GameObject face = new GameObject("face" + i);
            face.transform.SetParent(navi.NaviRoot.transform);
            face.transform.localPosition = new Vector3(0, i * 3, 0);
            face.AddComponent<BoxCollider>();
            face.AddComponent<ElementTag>().ID = i.ToString();
            var r = face.AddComponent<MeshRenderer>();
            r.material = new Material(Shader.Find("Standard"));
            if (i == 0) first = r;
        }
        Input.SetMousePosition(navi.RendererCamera.WorldToScreenPoint(new Vector3(100, 0, 0)));
        Host.Run(2);
        // Hovering darkens the face.
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), first.material.color);

        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Run(3);
        // The face fades as the turn goes on.
        Assert.InRange(first.material.color.a, 0.5f, 0.99f);
        Vector3 f = cam.transform.forward;
        Assert.True(f.x < -0.1f && f.z > 0.1f, f.ToString());
        Host.Run(40);
        f = cam.transform.forward;
        Assert.True(f.x < -0.99f, f.ToString());
        // Pitched and turned, the cube takes the inverse of the camera's rotation.
        cam.transform.eulerAngles = new Vector3(30, 45, 0);
        Host.Step();
        Inspector.Near(Vector3.forward, navi.NaviRoot.transform.TransformDirection(cam.transform.forward));
        Inspector.Near(Vector3.up, navi.NaviRoot.transform.TransformDirection(cam.transform.up));
    }
}
