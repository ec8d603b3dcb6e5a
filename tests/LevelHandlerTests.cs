/*
 * Exercises LevelHandler's static stores and object groups. The first test reads, writes, deletes
 * and clears values kept under string keys; the second adds scripted objects to named groups, runs
 * Lua text in each member, and moves, turns and scales a group as one, checking which members are
 * affected.
 */
using UnityEngine;
using Xunit;

public class LevelHandlerTests : SceneTest
{
    [Fact]
    public void GlobalStoresGiveDefaultsForUnknownKeysAndForgetOnDeleteOrClear()
    {
        Assert.Equal(0, LevelHandler.getInt("n"));
        Assert.Equal("", LevelHandler.getStr("n"));
        Assert.Equal(0f, LevelHandler.getFloat("n"));
        Assert.False(LevelHandler.getBool("n"));

        // Each value type keeps its own store, so one key n holds an int, a string, a float and a
        // bool side by side.
        LevelHandler.storeInt("n", 3);
        LevelHandler.storeString("n", "s");
        LevelHandler.storeFloat("n", 1.5f);
        LevelHandler.storeBool("n", true);
        LevelHandler.storeInt("keep", 4);
        Assert.Equal(3, LevelHandler.getInt("n"));
        Assert.Equal("s", LevelHandler.getStr("n"));
        Assert.Equal(1.5f, LevelHandler.getFloat("n"));
        Assert.True(LevelHandler.getBool("n"));

        LevelHandler.deleteInt("n");
        LevelHandler.deleteStr("n");
        LevelHandler.deleteFloat("n");
        LevelHandler.deleteBool("n");
        Assert.Equal(0, LevelHandler.getInt("n"));
        Assert.Equal("", LevelHandler.getStr("n"));
        Assert.Equal(0f, LevelHandler.getFloat("n"));
        Assert.False(LevelHandler.getBool("n"));
        Assert.Equal(4, LevelHandler.getInt("keep"));

        LevelHandler.storeString("s", "x");
        LevelHandler.clearAll();
        // clearAll empties the int store as well as the string store.
        Assert.Equal(0, LevelHandler.getInt("keep"));
        Assert.Equal("", LevelHandler.getStr("s"));
    }

    [Fact]
    public void GroupsRunCommandsInEachMemberAndMoveTurnAndScaleThem()
    {
        RunLUA a = Scripted("a", "n = 1"), b = Scripted("b", "n = 1"), other = Scripted("c", "n = 1");
        Host.Step();
        LevelHandler.addToGroup("g", a);
        LevelHandler.addToGroup("g", a);
        LevelHandler.addToGroup("g", b);
        LevelHandler.addToGroup("h", a);
        // Adding a twice still names g once; the groups are listed comma-separated.
        Assert.Equal("g,h", LevelHandler.checkGroups(a));
        Assert.Equal("", LevelHandler.checkGroups(other));

        LevelHandler.sendGroupCommand("g", "n = n + 1");
        Assert.Equal("2", a.CheckVariable("n"));
        Assert.Equal("2", b.CheckVariable("n"));
        Assert.Equal("1", other.CheckVariable("n"));

        LevelHandler.moveGroup("g", "1,2,3");
        LevelHandler.rotateGroup("g", "0,90,0");
        // The scale is added to the current one: (1, 1, 1) plus (1, 0, 0.5) gives (2, 1, 1.5);
        // turning 90 about y points forward along +x.
        LevelHandler.scaleGroup("g", "1,0,0.5");
        Inspector.Near(new Vector3(1, 2, 3), b.transform.position);
        Inspector.Near(Vector3.right, b.transform.forward);
        Inspector.Near(new Vector3(2, 1, 1.5f), b.transform.localScale);
        Inspector.Near(Vector3.zero, other.transform.position);

        LevelHandler.removeFromGroup("g", b);
        LevelHandler.sendGroupCommand("g", "n = n + 1");
        Assert.Equal("3", a.CheckVariable("n"));
        Assert.Equal("2", b.CheckVariable("n"));
        // A destroyed member is left out.
        LevelHandler.addToGroup("h", other);
        Object.Destroy(other.gameObject);
        Host.Step();
        LevelHandler.sendGroupCommand("h", "n = n + 1");
        // The destroyed c keeps 1 while a, also in h, goes from 3 to 4.
        Assert.Equal(("4", "1"), (a.CheckVariable("n"), other.CheckVariable("n")));

        LevelHandler.destroyGroup("g");
        // Destroying g drops it from a's groups and leaves a itself alive.
        Assert.Equal("h", LevelHandler.checkGroups(a));
        Assert.True(a != null);
    }
}
