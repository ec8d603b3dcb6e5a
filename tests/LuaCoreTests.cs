/*
 * Covers the core of RunLUA's Lua side: when scripts run, how one script drives another through
 * stored indices, the per-object string, number and bool dictionaries, the stored object list, and
 * named timers. Each test creates scripted objects, steps the host for a given time, and reads Lua
 * globals back through CheckVariable, which gives an empty string for an unset global. Indices
 * from tryStore and similar calls count up from 0 in the order objects are stored, and several
 * assertions depend on that order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Running scripts, key/value memory, finding objects and timers and the rules under them.</summary>
public class LuaCoreTests : SceneTest
{
    [Fact]
    public void ScriptsRunAtStartAndDriveOtherScripts()
    {
        // count grows on every run of b, so it tells how often b's script ran. The Player tag is
        // how a finds b.
        RunLUA b = Scripted("b", "count = (count or 0) + 1 function ping() obj.setDictString('p', 'yes') end", "Player");
        // seen is 2 because b's start run comes before a's in the same step and runLua(i) adds one
        // more. After replaceLua, b runs only the new script: firstRun is false there, and the old
        // global count reads back empty.
        RunLUA a = Scripted("a", @"local i = obj.tryStore('Player')
            obj.runLua(i) obj.runLuaFunction('ping', i) seen = obj.checkLuaVar('count', i)
            obj.replaceLua(i, 'replaced = obj.firstRun()') obj.runLua(i)
            first = obj.firstRun() obj.debugLog('done')");
        Host.Step();
        Assert.Equal("2", a.CheckVariable("seen"));
        Assert.Equal("true", a.CheckVariable("first"));
        Assert.Equal("yes", b.storedStrings["p"]);
        Assert.Equal("false", b.CheckVariable("replaced"));
        Assert.Equal("", b.CheckVariable("count"));
        Assert.Contains("[a] done", Host.Logs);
    }

    [Fact]
    public void IntervalRunsRestartOnRunIntervalAndStop()
    {
        // The first 0.25 s step runs the script and starts a 0.5 s interval. Restarting it then
        // means the next 0.25 s is not enough; 0.375 s more reaches 0.625 and runs it a second
        // time.
        RunLUA t = Scripted("t", "n = (n or 0) + 1 f = obj.firstRun() if n == 1 then obj.runInterval(-1, 0.5) end");
        Host.Step(0.25f);
        t.ExecuteScript("obj.runInterval(-1, 0.5)", false, false);
        Host.Step(0.25f);
        Assert.Equal("1", t.CheckVariable("n"));
        Host.Step(0.375f);
        Assert.Equal("2", t.CheckVariable("n"));
        // f is false on interval runs; only the start run counts as the first.
        Assert.Equal("false", t.CheckVariable("f"));
        // The 0.125 s run over counts towards the next run.
        Host.Step(0.375f);
        Assert.Equal("3", t.CheckVariable("n"));
        // After stopInterval, a full second of steps adds no runs.
        t.ExecuteScript("obj.stopInterval(-1)", false, false);
        Host.Run(4, 0.25f);
        Assert.Equal("3", t.CheckVariable("n"));
    }

    [Fact]
    public void EditorStopsScriptsUnlessAllowed()
    {
        // An object tagged IsEditor makes the scene count as the level editor.
        new GameObject("editor").tag = "IsEditor";
        RunLUA off = Scripted("off", "ran = true");
        RunLUA on = Scripted("on", "ran = true");
        on.m_RunInLevelEditor = true;
        off.RunEveryInterval = true;
        // A full interval passes, yet off never runs, while on runs because m_RunInLevelEditor is
        // set.
        Host.Step(off.RunInterval);
        Assert.Equal("", off.CheckVariable("ran"));
        Assert.Equal("true", on.CheckVariable("ran"));
    }

    [Fact]
    public void ScriptErrorIsLoggedWithNameAndObjectGoesOn()
    {
        // n is raised before error('boom'), so each failing run still leaves a trace.
        RunLUA bad = Scripted("bad", "n = (n or 0) + 1 function onClick(c) error('click ' .. c) end error('boom')");
        bad.RunEveryInterval = true;
        bad.RunInterval = 0.5f;
        RunLUA good = Scripted("good", "ok = true");
        // Two 0.25 s steps with a 0.5 s interval give the start run and one interval run: n is 2
        // and 'boom' is logged twice.
        Host.Run(2, 0.25f);
        bad.TriggerClick(3);
        bad.ExecuteScript("this is not lua", false, false);
        bad.ExecuteScript("obj.noSuchCall()", false, false);
        Assert.Equal("2", bad.CheckVariable("n"));
        Assert.Equal("true", good.CheckVariable("ok"));
        string[] errors = Host.Logs.Where(l => l.StartsWith("[bad] ")).ToArray();
        // Five errors in all: two 'boom', the click error with its argument 3, the syntax error
        // and the unknown call, each prefixed with the object's name.
        Assert.Equal(5, errors.Length);
        Assert.Equal(2, errors.Count(l => l.Contains("boom")));
        Assert.Contains(errors, l => l.Contains("click 3"));
    }

    [Fact]
    public void DictionariesPassAndGetBetweenScripts()
    {
        RunLUA b = Scripted("b", "", "Player");
        b.storedNumbers["hp"] = 5;
        // i is 0 and storeSelf puts a at index 1. passToScript(i) copies a's dictionaries into b,
        // replacing what b held, so hp disappears. Clearing a's strings and numbers, then
        // getFromScript(i), brings s and n back; f was never cleared.
        RunLUA a = Scripted("a", @"obj.setDictString('s', 'x') obj.setDictBool('f', true) obj.setDictNumber('n', 2)
            local i = obj.tryStore('Player') obj.storeSelf() me = obj.self()
            obj.passToScript(i) obj.clearDictStrings() obj.clearDictNumbers()
            cleared = obj.getDictString('s')
            obj.getFromScript(i) s = obj.getDictString('s') n = obj.getDictNumber('n') f = obj.getDictBool('f')");
        Host.Step();
        Assert.Equal("1", a.CheckVariable("me"));
        Assert.Equal("", a.CheckVariable("cleared"));
        Assert.Equal(new[] { "x", "2", "true" }, new[] { a.CheckVariable("s"), a.CheckVariable("n"), a.CheckVariable("f") });
        Assert.Equal("x", a.storedStrings["s"]);
        Assert.Equal(2f, a.storedNumbers["n"]);
        Assert.Equal(2f, b.storedNumbers["n"]);
        Assert.False(b.storedNumbers.ContainsKey("hp"));
        b.ExecuteScript("hp = obj.getDictNumber('hp') obj.setDictString('s', 'y') obj.loadFromScript() s = obj.getDictString('s') hp2 = obj.getDictNumber('hp')", false, false);
        Assert.Equal(new[] { "5", "y", "-1" }, new[] { b.CheckVariable("hp"), b.CheckVariable("s"), b.CheckVariable("hp2") });
        // Passing to and getting from its own stored index keeps the timers and actions.
        a.ExecuteScript("obj.setTimer('t', 5) obj.setAction('x', 'Player') obj.passToScript(me) p = obj.getTimeLeft('t')"
            + " obj.getFromScript(me) g = obj.getTimeLeft('t') .. ';' .. obj.listActions()", false, false);
        Assert.Equal("5", a.CheckVariable("p"));
        Assert.StartsWith("5;name: x; tags: Player", a.CheckVariable("g"));
    }

    [Fact]
    public void UnknownNamesGiveEmptyValues()
    {
        // Every lookup here names something absent: strings give '', numbers and indices -1, bools
        // false. Calls on an undefined function or timer must not stop the script, so ok is still
        // set.
        RunLUA a = Scripted("a", @"obj.storeSelf()
            s = obj.getDictString('nope') n = obj.getDictNumber('nope') b = obj.getDictBool('nope')
            w = obj.findWithName('Missing') t = obj.findWithTag('Player') u = obj.findUIDInScene(4)
            d = obj.timerDone('nope') l = obj.getTimeLeft('nope') v = obj.checkLuaVar('nothing')
            obj.runLuaFunction('notDefined') obj.resetTimer('nope') ok = true");
        Host.Step();
        Assert.Equal(new[] { "", "-1", "false", "-1", "-1", "-1", "false", "-1", "", "true" },
            new[] { "s", "n", "b", "w", "t", "u", "d", "l", "v", "ok" }.Select(a.CheckVariable).ToArray());
    }

    [Fact]
    public void FindStoreAndDestroyObjects()
    {
        // Box is tagged Player and is the parent of Lid; Lamp can only be found by its UID 7.
        GameObject box = new GameObject("Box") { tag = "Player" };
        new GameObject("Lid").transform.SetParent(box.transform);
        GameObject lamp = new GameObject("Lamp");
        lamp.AddComponent<ObjUID>().myUID = 7;
        // Indices: Box 0, Lid 1, Lamp 2. A second findUIDInScene(7) returns the existing 2, while
        // storeParent(lid) appends Box again as 3, and findWithName matches the partial 'Lam' to
        // Lamp. deleteStored(3) drops that duplicate without destroying Box, and destroyStored
        // removes Lamp from list and scene, leaving Box and Lid.
        RunLUA a = Scripted("a", @"local box = obj.tryStore('Player') local lid = obj.findChild('Lid', box)
            lamp = obj.findUIDInScene(7) again = obj.findUIDInScene(7) par = obj.storeParent(lid)
            names = obj.list() byName = obj.findWithName('Lam') byTag = obj.findWithTag('Player') uid = obj.storedIndexOf(7)
            data = obj.getData('Player')
            obj.deleteStored(3) obj.destroyStored(lamp) n = obj.count() left = obj.list()");
        Host.Step();
        Assert.Equal(new[] { "2", "2", "3", "Box, Lid, Lamp, Box", "2", "0", "2", "2", "Box, Lid" },
            new[] { "lamp", "again", "par", "names", "byName", "byTag", "uid", "n", "left" }.Select(a.CheckVariable).ToArray());
        // getData gives 15 comma-separated fields for the Player-tagged object.
        Assert.Equal(15, a.CheckVariable("data").Split(',').Length);
        Assert.Null(GameObject.Find("Lamp"));
        Assert.NotNull(GameObject.Find("Box"));
        a.ExecuteScript("obj.destroyAll() n = obj.count()", false, false);
        Host.Step();
        Assert.Equal("0", a.CheckVariable("n"));
        Assert.Null(GameObject.Find("Box"));
        Assert.Empty(a.storedObjs);
    }

    [Fact]
    public void ClearNullStoredDropsDestroyedObjects()
    {
        Scripted("gone", "", "Player");
        RunLUA a = Scripted("a", "obj.tryStore('Player') obj.storeSelf()");
        Host.Step();
        // Unity destroys at the end of the frame, so a step passes before the stored entry turns
        // null.
        GameObject.Destroy(GameObject.Find("gone"));
        Host.Step();
        // clearNullStored drops the destroyed entry at index 0, so a moves down to index 0;
        // clearStored then empties the list.
        a.ExecuteScript("obj.clearNullStored() n = obj.count() me = obj.self() obj.clearStored() m = obj.count()", false, false);
        Assert.Equal(new[] { "1", "0", "0" }, new[] { a.CheckVariable("n"), a.CheckVariable("me"), a.CheckVariable("m") });
    }

    [Fact]
    public void TimersRunTheirScriptWhenDueAndLoop()
    {
        // loop lasts 1 s and repeats; once lasts 0.5 s and runs one time.
        RunLUA a = Scripted("a", "obj.setTimer('loop', 1, 'ticks = (ticks or 0) + 1', true) obj.setTimer('once', 0.5, 'once = (once or 0) + 1')");
        // After 1.5 s each has fired once, and loop carries 0.5 s over.
        Host.Step(1.5f);
        Assert.Equal(new[] { "1", "1" }, new[] { a.CheckVariable("ticks"), a.CheckVariable("once") });
        // A looping timer keeps the 0.5 s it ran over.
        Host.Run(3, 0.25f);
        Assert.Equal(new[] { "2", "1" }, new[] { a.CheckVariable("ticks"), a.CheckVariable("once") });
        // 0.5 s carried plus 0.5 s fires loop again, and the last 0.25 s step leaves 0.75 s. A
        // finished one-shot timer stays listed and reports done.
        a.ExecuteScript("done = obj.timerDone('once') left = obj.getTimeLeft('loop') list = obj.listTimers()", false, false);
        Assert.Equal("true", a.CheckVariable("done"));
        Assert.Equal("0.75", a.CheckVariable("left"));
        Assert.Contains("name: once", a.CheckVariable("list"));
    }

    [Fact]
    public void TimerResetPauseAndDelete()
    {
        RunLUA a = Scripted("a", "obj.setTimer('t', 1, 'hits = (hits or 0) + 1')");
        Host.Run(3, 0.25f);
        // 0.75 s of a 1 s timer has passed with no hit, and resetTimer puts it back to the full
        // second.
        a.ExecuteScript("obj.resetTimer('t') l = obj.getTimeLeft('t')", false, false);
        Assert.Equal("1", a.CheckVariable("l"));
        Host.Run(3, 0.25f);
        a.ExecuteScript("obj.enableTimer('t', false)", false, false);
        // Paused for a full second, the timer gets no closer to firing.
        Host.Run(4, 0.25f);
        Assert.Equal("", a.CheckVariable("hits"));
        a.ExecuteScript("obj.enableTimer('t', true)", false, false);
        // 0.75 s before the pause plus 0.5 s now passes 1 s, so the script runs once.
        Host.Run(2, 0.25f);
        Assert.Equal("1", a.CheckVariable("hits"));
        // Resetting a fired one-shot timer arms it again; one more second runs it a second time.
        a.ExecuteScript("obj.resetTimer('t')", false, false);
        Host.Run(4, 0.25f);
        Assert.Equal("2", a.CheckVariable("hits"));
        a.ExecuteScript("obj.deleteTimer('t')", false, false);
        Assert.Empty(a.storedTimers);
    }
}
