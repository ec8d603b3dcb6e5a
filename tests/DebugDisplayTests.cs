/*
 * Checks three debug components in one scene: DebugLog's on-screen log, DebugVR's report on the
 * Artspark folder and DebugXML's export of the database. The test writes the folder and the
 * database entries they read, steps the host so the components run, compares their texts and the
 * written file, then takes its entries out of the database again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DebugDisplayTests : SceneTest
{
    [Fact]
    public void DebugDisplaysShowLogAndFilesAndExportTheDatabase()
    {
        Directory.CreateDirectory(Root + "/Artspark");
        File.WriteAllText(Root + "/Artspark/lesson.txt", "{}");
        TextMesh logText = new GameObject("Log").AddComponent<TextMesh>();
        logText.gameObject.AddComponent<DebugLog>();
        TextMesh vrText = new GameObject("VR").AddComponent<TextMesh>();
        vrText.gameObject.AddComponent<DebugVR>();
        DebugXML xml = new GameObject("XML").AddComponent<DebugXML>().Set("doSave", true);
        XMDB db = LevelHandler.XMDB();
        db.users.Add(new XMUser { testID = "7", name = "Ann & <Bo>" });
        XMTestModule module = new XMTestModule { moduleID = "m1", type = "MC", allowRetake = true };
        module.mc.questions.Add(new MCQuestion { label = "2+2", options = { "3", "4 & up" }, answer = "4" });
        db.tests.Add(module);
        Host.Step();
        Debug.Log("first");
        Debug.Log("Canvas rebuilt");
        Debug.Log("second");
        Host.Step();

        string nl = Environment.NewLine;
        // Newest message comes first, and the "Canvas rebuilt" line is expected to be left out of
        // the log.
        Assert.Equal("second" + nl + "first" + nl, logText.text);
        Assert.Equal(Root + "/Artspark" + nl + "file: lesson.txt" + nl + "backup method: False", vrText.text);
        // No StreamingAssets/XML folder exists yet and the save reports error; once the folder is
        // made, the repeated request reports done.
        Assert.Equal("error", xml.Get("log"));

        Directory.CreateDirectory(Root + "/StreamingAssets/XML");
        xml.Set("doSave", true);
        Host.Step();
        Assert.Equal("done", xml.Get("log"));
        string file = File.ReadAllText(Root + "/StreamingAssets/XML/database2.xml");
        // The ampersand and angle brackets in the name must be written escaped, and parsing the
        // file must give the original name back.
        Assert.Contains("<User>" + nl + "<TestID>7</TestID>" + nl + "<Name>Ann &amp; &lt;Bo&gt;</Name>", file);
        Assert.Contains("<ModuleType>MC</ModuleType>" + nl + "<Questions>" + nl + "<Question>" + nl + "<Label>2+2</Label>" + nl
            + "<Options>" + nl + "<Option>3</Option>" + nl + "<Option>4 &amp; up</Option>", file);
        Assert.Contains("<AllowRetake>1</AllowRetake>", file);
        Assert.EndsWith("</XMLDB>" + nl, file);
        Assert.Equal("Ann & <Bo>", System.Xml.Linq.XDocument.Parse(file).Root.Element("Users").Element("User").Element("Name").Value);
        db.users.RemoveAt(db.users.Count - 1);
        db.tests.Remove(module);
    }
}
