using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
    [Fact]
    public void ScriptRunsAtStart()
    {
        RunLUA run = Scripted("a", "obj.setDictNumber('x', 2) obj.saveToScript()");
        Host.Step();
        Assert.Equal(2f, run.storedNumbers["x"]);
    }
}
