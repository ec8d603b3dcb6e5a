using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
    [Fact]
    public void ScriptRunsAtStart()
    {
        RunLUA run = Scripted("a", "obj.setDictNum('x', 2) obj.saveToScript()");
        Host.Step();
        foreach (var l in Host.Logs) System.Console.WriteLine("LOG " + l);
        Assert.Equal(2f, run.storedNumbers["x"]);
    }
}
