/*
 * Checks obj calls that act beyond the scripted object: contact actions and contact lists, global
 * groups and scripts, messages, globals kept across a level change, and clicks routed through a
 * camera. Contacts come from overlapping colliders, and a Host.Step follows each move so the next
 * read sees the change. The level test writes level files into DataDir, and a sceneLoaded handler
 * puts a RealGame object into every scene that loads.
 */
using System.IO;
using LE_LevelEditor.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Lua scripts that reach other objects: tag actions on contacts, messages, global scripts
/// and groups, cross-level globals and clicks.
/// </summary>
public class LuaWorldTests : SceneTest
{
    /// <summary>
    /// A BoxCollider plus a Rigidbody with gravity off keeps the object where it is placed while
    /// its collider reports contact with whatever overlaps it.
    /// </summary>
    static GameObject Body(string name, string tag, Vector3 pos)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = pos;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    [Fact]
    public void TagActionRunsWhenATaggedObjectTouches()
    {
        // The action fires when an object tagged Player or Finish touches the door, and its Lua
        // sets by to the list of current contacts.
        RunLUA door = Scripted("door", "obj.setAction('open', 'Player,Finish', [[by = obj.listCollisions()]])");
        door.gameObject.AddComponent<BoxCollider>();
        GameObject hero = Body("hero", "Player", Vector3.zero);
        Host.Step();
        Assert.Equal("hero", door.CheckVariable("by"));
        door.ExecuteScript("acts = obj.listActions()", false, false);
        // An action set without the trigger argument is listed with isTrigger False.
        Assert.Equal("name: open; tags: Player,Finish; isTrigger: False", door.CheckVariable("acts").Trim());

        // imp is untagged, so it adds a contact without matching the action.
        GameObject imp = Body("imp", "Untagged", Vector3.zero);
        Host.Step();
        // Whichever contact leaves, the newest one left is the last.
        string LastAfter(Vector3 heroAt)
        {
            hero.transform.position = heroAt;
            Host.Step();
            // storeCollision stores the newest contact still present and returns its index, which
            // getStoredName reads.
            door.ExecuteScript("s = obj.getStoredName(obj.storeCollision())", false, false);
            return door.CheckVariable("s");
        }
        // Trace: hero leaves, so imp is left. hero returns and, as the newest contact, is last.
        // hero leaves again, so imp is last once more.
        Assert.Equal(("imp", "hero", "imp"), (LastAfter(new Vector3(5, 0, 0)), LastAfter(Vector3.zero), LastAfter(new Vector3(5, 0, 0))));
        imp.transform.position = new Vector3(5, 0, 0);
        Host.Step();
        door.ExecuteScript("left = obj.listCollisions() .. ';' .. obj.storeCollision()", false, false);
        // With no contacts left, the list is empty and storeCollision returns -1, so the joined
        // text is ;-1.
        Assert.Equal(";-1", door.CheckVariable("left"));
    }

    [Fact]
    public void ActionsMatchContactKindTagAndTarget()
    {
        // The four actions differ in their flags and tag: c passes none, t and f pass true, true,
        // and o passes false, true. f wants Finish, which hero lacks.
        const string acts = "obj.setAction('c', 'Player', 'col = true') obj.setAction('t', 'Player', 'trig = obj.listTriggers()', true, true) " +
            "obj.setAction('o', 'Player', 'n = (n or 0) + 1', false, true) obj.setAction('f', 'Finish', 'wrong = true', true, true)";
        RunLUA pad = Scripted("pad", acts);
        pad.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        RunLUA wall = Scripted("wall", acts);
        wall.gameObject.AddComponent<BoxCollider>();
        RunLUA hero = Body("hero", "Player", Vector3.zero).AddComponent<RunLUA>();
        Host.Step();

        // On the trigger pad only t fires, recording hero; on the solid wall only c fires. Neither
        // object runs o, and hero's own variable n ends at 1.
        Assert.Equal(("hero", "", ""), (pad.CheckVariable("trig"), pad.CheckVariable("col"), pad.CheckVariable("n")));
        Assert.Equal(("true", "", ""), (wall.CheckVariable("col"), wall.CheckVariable("trig"), wall.CheckVariable("n")));
        Assert.Equal("1", hero.CheckVariable("n"));
        // f never fires, since hero is tagged Player.
        Assert.Equal("", pad.CheckVariable("wrong") + wall.CheckVariable("wrong"));
        hero.transform.position = new Vector3(5, 0, 0);
        Host.Step();
        pad.ExecuteScript("trig = obj.listTriggers()", false, false);
        // Once hero is at 5,0,0 and a step passes, the pad's trigger list is empty.
        Assert.Equal("", pad.CheckVariable("trig"));
    }

    [Fact]
    public void GlobalScriptsAndGroupsReachTheirMembers()
    {
        RunLUA b = Scripted("b", "obj.addToGlobalGroup('g')");
        // The second addGlobalScript for s has no overwrite flag and leaves the first script in
        // place, so running s sets ran to a's groups, g,h. The call with true replaces the script
        // and sets over. After destroyGlobalGroup, the second runLuaOnGlobalGroup reaches no
        // member, so cmd stays 1.
        RunLUA a = Scripted("a", @"obj.addToGlobalGroup('g') obj.addToGlobalGroup('h')
            obj.addGlobalScript('s', 'ran = obj.getGlobalGroups()') obj.addGlobalScript('s', 'ran = 0')
            obj.runGlobalScript('s') obj.removeFromGlobalGroup('h') now = obj.getGlobalGroups()
            obj.addGlobalScript('s', 'over = 1', true) obj.runGlobalScript('s')
            obj.runLuaOnGlobalGroup('g', 'cmd = 1') obj.moveGlobalGroup('g', '1,2,3')
            obj.destroyGlobalGroup('g') obj.runLuaOnGlobalGroup('g', 'cmd = 2') obj.deleteGlobalScript('s')
            has = tostring(obj.haveComponent('collider')) .. tostring(obj.haveComponent('light'))
            .. tostring(obj.haveComponent('ParticleSystem')) .. tostring(obj.firstRun())");
        // The fields are set before the step in which the script first runs, so haveComponent sees
        // a collider and particles but no light.
        a.m_Collider = a.gameObject.AddComponent<BoxCollider>();
        a.m_Particles = a.gameObject.AddComponent<ParticleSystem>();
        Host.Step();

        Assert.Equal(("g,h", "g", "truefalsetruetrue"), (a.CheckVariable("ran"), a.CheckVariable("now"), a.CheckVariable("has")));
        Assert.Equal(("1", "1", "1"), (a.CheckVariable("cmd"), b.CheckVariable("cmd"), a.CheckVariable("over")));
        // moveGlobalGroup placed b, a member of g, at 1,2,3.
        Assert.Equal(new Vector3(1, 2, 3), b.transform.position);
        // After deleteGlobalScript, getScript returns an empty string for s.
        Assert.Equal("", LevelHandler.getScript("s"));
    }

    [Fact]
    public void GlobalMessageReachesOthersAndSelfOnlyWhenAsked()
    {
        RunLUA b = Scripted("b", "function onMessage(d) got = d end");
        // mute has no onMessage, and the message must still pass it without a logged error.
        Scripted("mute", "x = 1");
        RunLUA a = Scripted("a", "function onMessage(d) got = d end obj.sendGlobalMessage('hi')");
        Host.Step();
        // Without the second argument, the sender's own onMessage is skipped.
        Assert.Equal(("hi", ""), (b.CheckVariable("got"), a.CheckVariable("got")));

        a.ExecuteScript("obj.sendGlobalMessage('all', true)", false, false);
        Assert.Equal(("all", "all"), (b.CheckVariable("got"), a.CheckVariable("got")));
        Assert.DoesNotContain(Host.Logs, l => l.Contains("error"));
    }

    [Fact]
    public void GlobalsSurviveTheLoadOfTheNextLevel()
    {
        // Each level file is a JSON array of objects with a name and a script. Level one sets one
        // global of each kind, deletes gone and calls GoLevel.
        File.WriteAllText(Path.Combine(DataDir, "one.txt"), "[{\"name\":\"a\",\"script\":\"obj.setGlobalInt('lives', 3) " +
            "obj.setGlobalStr('who', 'ann') obj.setGlobalFloat('t', 1.5) obj.setGlobalBool('won', true) " +
            "obj.setGlobalInt('gone', 1) obj.deleteGlobalInt('gone') obj.GoLevel('two')\"}]");
        // Level two joins the globals into one string, and the deleted int reads 0, giving
        // 3ann1.5true0.
        File.WriteAllText(Path.Combine(DataDir, "two.txt"), "[{\"name\":\"b\",\"script\":\"got = obj.globalInt('lives') .. " +
            "obj.globalStr('who') .. obj.globalFloat('t') .. tostring(obj.globalBool('won')) .. obj.globalInt('gone')\"}]");
        LevelHandler.NextLevel = "one";
        // Makes the RealGame object now; the handler below makes another in every newly loaded
        // scene.
        System.Action game = () =>
        {
            GameObject g = new GameObject("RealGame");
            g.tag = "RealGame";
            g.AddComponent<RealGame>();
        };
        game();
        SceneManager.sceneLoaded += (s, m) => game();
        // After these steps level two is loaded and a from level one is gone.
        Host.Run(4);

        Assert.Null(GameObject.Find("a"));
        RunLUA b = GameObject.Find("b").GetComponent<RunLUA>();
        Assert.Equal("3ann1.5true0", b.CheckVariable("got"));
        b.ExecuteScript("obj.clearGlobals()", false, false);
        // clearGlobals empties both kinds: the string reads empty and the int reads 0.
        Assert.Equal(("", 0), (LevelHandler.getStr("who"), LevelHandler.getInt("lives")));
    }

    [Fact]
    public void ClicksReachOnClickThroughTheCameraTheScriptHandsOver()
    {
        MainCamera();
        GameObject cam2 = new GameObject("Cam2");
        cam2.tag = "Special";
        cam2.AddComponent<Camera>();
        // cam2 sits at x 100, in line with far, and carries the Special tag so the script can
        // store it by that tag.
        cam2.transform.position = new Vector3(100, 0, -10);
        GameObject game = new GameObject("RealGame");
        game.tag = "RealGame";
        game.AddComponent<TriggerClickUI>();
        const string lua = "function onClick(c) clicks = (clicks or '') .. c end";
        RunLUA button = Scripted("button", lua);
        button.gameObject.AddComponent<BoxCollider>();
        RunLUA far = Scripted("far", lua);
        far.gameObject.AddComponent<BoxCollider>();
        far.transform.position = new Vector3(100, 0, 0);

        // At 960,540 the main camera's ray reaches button at the origin and not far at x 100.
        Input.SetMousePosition(new Vector3(960, 540, 0));
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, true);
        Host.Step();
        Input.SetMouseButton(1, false);
        Input.SetMouseButton(2, true);
        Host.Step();
        Input.SetMouseButton(2, false);
        // Left, right and middle presses, one per step, append 0, 3 and 4 to button.
        Assert.Equal(("034", ""), (button.CheckVariable("clicks"), far.CheckVariable("clicks")));

        // Once the script stores cam2 and hands input to it with camAcceptInput, the same left
        // click goes through cam2 and reaches far instead.
        button.ExecuteScript("obj.trySetCam(obj.tryStore('Special')) obj.camAcceptInput()", false, false);
        Input.SetMouseButton(0, true);
        Host.Step();
        Assert.Equal(("034", "0"), (button.CheckVariable("clicks"), far.CheckVariable("clicks")));
    }
}
