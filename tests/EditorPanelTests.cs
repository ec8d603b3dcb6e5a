/*
 * Drives three editor UI components: the object hierarchy panel, the scale lock with script
 * injection and the script editor flag, and the pain clinic camera panel. Each test fills private
 * serialized fields by reflection, steps the host, then acts through public methods and checks
 * scene objects and LevelHandler's stored flags.
 */
using System.Collections.Generic;
using System.Reflection;
using LE_LevelEditor.Core;
using LE_LevelEditor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorPanelTests : SceneTest
{
    // The editor fills these serialized fields from the scene.
    static void Set(object o, string field, object value)
    {
        // Only non-public instance fields are found; a misspelt name makes GetField return null
        // and the SetValue call throw NullReferenceException.
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    [Fact]
    public void HierarchyListsReparentsAndSelects()
    {
        GameObject content = new GameObject("content"), template = new GameObject("row"), panel = new GameObject("panel");
        template.AddComponent<Text>();
        template.SetActive(false);
        var h = new GameObject("hier").AddComponent<UIObjectHierarchy>();
        Set(h, "myPanel", panel);
        Set(h, "contentSection", content);
        Set(h, "templateEntry", template);
        // Rows below y = -30 overflow the visible area; the content starts at its least height.
        Set(h, "addAfterContentY", -30f);
        content.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 300);
        // A scripted vase on an unscripted shelf is listed as a root.
        Scripted("Vase", "").transform.parent = new GameObject("Shelf").transform;
        GameObject a = Scripted("Props/Crate", "").gameObject, b = Scripted("Table", "").gameObject;
        LE_Object le = a.AddComponent<LE_Object>();
        var gui = new GameObject("gui").AddComponent<LE_GUI3dObject>();
        Host.Step();
        Assert.False(panel.activeSelf);

        h.togglePanel();
        Host.Step();
        Assert.True(panel.activeSelf);
        // Only the three scripted objects get rows; Shelf, gui and hier do not.
        Assert.Equal(3, content.transform.childCount);
        Dictionary<string, Text> rows = new Dictionary<string, Text>();
        foreach (Transform t in content.transform) rows[t.GetComponent<Text>().text] = t.GetComponent<Text>();
        GameObject crate = rows["Crate"].gameObject, table = rows["Table"].gameObject;
        // The row for the object made as Props/Crate reads Crate; the asserted positions fit rows
        // 16 apart from y = -20, with Vase two rows below Crate.
        Assert.Equal(new Vector3(5, -20, 0), crate.transform.localPosition);
        Assert.Equal(new Vector3(5, -52, 0), rows["Vase"].transform.localPosition);
        Assert.Equal(Color.HSVToRGB(1f / 3 * 2, 0.6f, 0.6f), rows["Vase"].color);

        // Crate dropped on Table becomes its child, listed under it, indented, in its colour.
        h.startDrag(crate);
        h.drop(table);
        Host.Step();
        Assert.Same(b.transform, a.transform.parent);
        // Now under Table, Crate is indented 10 to x = 15 and listed one row down at -36.
        Assert.Equal(new Vector3(15, -36, 0), crate.transform.localPosition);
        Assert.Equal(rows["Table"].color, rows["Crate"].color);

        // A parent dropped on its own child: both become roots.
        h.startDrag(table);
        h.drop(crate);
        Assert.Null(a.transform.parent);
        Assert.Null(b.transform.parent);

        h.selectObj(crate);
        // Selecting a row hands its object's LE_Object to the 3D GUI.
        Assert.Same(le, gui.SelectedObject);

        // Closed and opened again: the two overflow rows are counted once.
        h.togglePanel();
        Host.Step();
        h.togglePanel();
        Host.Step();
        // 332 is the starting height 300 plus 16 for each of the two rows below -30, at -36 and
        // -52; a second open must not add them again.
        Assert.Equal(332f, content.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void ScaleLockEditorFlagAndInjectedScript()
    {
        var u = new GameObject("scale").AddComponent<UniformScaleGUI>();
        Toggle uni = new GameObject("u").AddComponent<Toggle>(), non = new GameObject("n").AddComponent<Toggle>();
        Set(u, "m_ForceUniform", uni);
        Set(u, "m_ForceNonUniform", non);
        // Non-uniform is stored before the first step, yet after it the uniform lock is on and the
        // non-uniform flag is cleared.
        LevelHandler.ForceNonUniform = true;
        LE_Object empty = new GameObject("e").AddComponent<LE_Object>(), full = new GameObject("f").AddComponent<LE_Object>();
        full.ScriptProperty = "x = 1";
        // The injected text goes only into an object with no script, which is then marked to run;
        // an object that already has a script keeps it and stays unmarked.
        Set(empty.gameObject.AddComponent<InjectLUA>(), "injectText", "y = 2");
        Set(full.gameObject.AddComponent<InjectLUA>(), "injectText", "y = 2");
        Host.Step();
        Assert.True(uni.isOn && !non.isOn && LevelHandler.ForceUniform && !LevelHandler.ForceNonUniform);
        Assert.Equal("y = 2", empty.ScriptProperty);
        Assert.True(empty.RunScriptProperty);
        Assert.Equal("x = 1", full.ScriptProperty);
        Assert.False(full.RunScriptProperty);

        // Uniform wins while both are set; turning it off lets non-uniform show.
        u.toggleNonUniform();
        Host.Step();
        Assert.True(LevelHandler.ForceNonUniform && !non.isOn);
        u.toggleUniform();
        Host.Step();
        Assert.True(non.isOn && !uni.isOn);

        GameObject editor = new GameObject("editor");
        editor.AddComponent<ScriptEditorOpenClose>();
        // Adding the component sets the flag at once, without a step, and deactivating its object
        // clears it.
        Assert.True(LevelHandler.ScriptEditorOpen);
        editor.SetActive(false);
        Assert.False(LevelHandler.ScriptEditorOpen);
    }

    [Fact]
    public void PainClinicPanelFollowsStoredFlags()
    {
        var pc = new GameObject("pc").AddComponent<PainClinicUI>();
        GameObject nav = new GameObject("nav"), textPanel = new GameObject("tp");
        textPanel.SetActive(false);
        Text label = new GameObject("t").AddComponent<Text>();
        Set(pc, "m_CamNav", nav);
        Set(pc, "m_CamViews", new List<string> { "front", "side" });
        Set(pc, "m_CamViewText", new List<string> { "Front view", "" });
        Set(pc, "m_CamTextPanel", textPanel);
        Set(pc, "m_CamTextObj", label);
        LevelHandler.storeBool("PainClinicUI", true);
        LevelHandler.storeInt("PainClinicMode", 1);
        Host.Step();
        // The shown flag stored before the first step is cleared by it, so the panel stays hidden
        // until the flag is stored again.
        Assert.False(LevelHandler.getBool("PainClinicUI"));
        Assert.False(nav.activeSelf);

        LevelHandler.storeBool("PainClinicUI", true);
        Host.Step();
        Assert.True(nav.activeSelf && textPanel.activeSelf);
        Assert.Equal("front", LevelHandler.getStr("PainClinicCam"));
        Assert.Equal("Front view", label.text);
        pc.setCamView(1);
        Host.Step();
        Assert.Equal("side", LevelHandler.getStr("PainClinicCam"));
        // The second view's caption is empty, so the label keeps the first view's text.
        Assert.Equal("Front view", label.text);
        pc.setCamView(5);
        Host.Step();
        // An index past the two views falls back to the first.
        Assert.Equal("front", LevelHandler.getStr("PainClinicCam"));

        LevelHandler.storeInt("PainClinicMode", 0);
        Host.Step();
        Assert.False(nav.activeSelf);
        pc.toggleLabels();
        // The toggle flips the stored labels flag from its default false, taking effect without a
        // step.
        Assert.True(LevelHandler.getBool("PainClinicLabels"));
    }
}
