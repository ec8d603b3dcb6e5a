/*
 * Tests for the Wing utility code: singleton access for the gizmo manager and snap settings,
 * geometry helpers, and the parsing, colour, mesh and rect extensions.
 */
using System.Collections.Generic;
using UnityEngine;
using Wing.Gizmos;
using Wing.Utils;
using Xunit;

public class WingUtilityTests : SceneTest
{
    [Fact]
    public void SingletonsServeOneGizmoManagerAndSnapSettings()
    {
        // A manager created through Instance is placed under a parent named Singletion, and
        // repeated reads return the same object.
        GizmosManager made = GizmosManager.Instance;
        Assert.Same(made, GizmosManager.Instance);
        Assert.Equal("Singletion", made.transform.parent.name);

        // After Host.Reset, a manager added by hand is picked up as Instance and no Singletion
        // object is created.
        Host.Reset();
        GizmosManager placed = new GameObject("Gizmos").AddComponent<GizmosManager>();
        Assert.Same(placed, GizmosManager.Instance);
        Assert.Null(GameObject.Find("Singletion"));

        SnapSetting move = SnapFactory.Instance.Get(ESnapType.Move);
        Assert.Same(move, SnapFactory.Instance.Get(ESnapType.Move));
        move.Enable = true;
        Vector3 rest = Vector3.zero;
        // Take returns the snapped value, here (1,0,-2), and leaves in rest the part that was cut
        // off: 0.7-1 = -0.3, 0.2-0 = 0.2, -1.5+2 = 0.5.
        Inspector.Near(new Vector3(1, 0, -2), move.Take(ref rest, new Vector3(0.7f, 0.2f, -1.5f)));
        Inspector.Near(new Vector3(-0.3f, 0.2f, 0.5f), rest);
        move.Enable = false;
    }

    [Fact]
    public void GeometryHelperCentresRoundsMeasuresAndMirrors()
    {
        List<Vector3> centred = GemetryHelper.PivotToZero(new List<Vector3> { Vector3.zero, new Vector3(2, 4, 6) }, out Bounds bounds);
        Inspector.Near(new Vector3(-1, -2, -3), centred[0]);
        Inspector.Near(new Vector3(1, 2, 3), bounds.center);
        Inspector.Near(new Vector3(2, 4, 6), bounds.size);
        // ValueMod rounds down to a multiple of the step: 7 gives 5, -7.5 gives -10, and 0 stays
        // 0.
        Assert.Equal(5f, GemetryHelper.ValueMod(7, 5));
        Assert.Equal(-10f, GemetryHelper.ValueMod(-7.5f, 5));
        Assert.Equal(0f, GemetryHelper.ValueMod(0, 5));
        // The angle is signed, so swapping the two vectors flips 90 to -90.
        Assert.Equal(90f, GemetryHelper.VectorAngle(new Vector2(1, 0), new Vector2(0, 1)), 3);
        Assert.Equal(-90f, GemetryHelper.VectorAngle(new Vector2(0, 1), new Vector2(1, 0)), 3);
        Assert.Equal(90f, GemetryHelper.VectorAngle(Vector3.forward, Vector3.right), 3);
        Inspector.Near(new Vector3(2, -3, 0), GemetryHelper.Mirror(Vector3.zero, Vector3.right, new Vector3(2, 3, 0)));
    }

    [Fact]
    public void ExtensionsParseEncodeAndResize()
    {
        Assert.Equal(12, "12".ToInt());
        Assert.Equal(0, "x".ToInt());
        Assert.Equal(1.5f, "1.5".ToFloat());
        // The lowest byte lands in r; with false, alpha comes out 0.
        Color32 c = 0x123456.Encode2Color32(false);
        Assert.Equal(new byte[] { 0x56, 0x34, 0x12, 0 }, new[] { c.r, c.g, c.b, c.a });
        Assert.Equal(0x123456, c.Encode2Int());

        GameObject box = new GameObject("Box");
        Assert.Null(box.GetMesh());
        MeshFilter filter = box.AddComponent<MeshFilter>();
        Assert.Same(filter.mesh, box.GetMesh());
        RectTransform rt = new GameObject("Panel").AddComponent<RectTransform>();
        rt.SetRectTransformSize(new Vector2(140, 60));
        Assert.Equal(new Vector2(140, 60), rt.rect.size);
        // Setting a 140x60 size gives an offsetMin of -70 and -30, half the size on each axis.
        Assert.Equal(new Vector2(-70, -30), rt.offsetMin);
    }
}
