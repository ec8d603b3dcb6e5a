/*
 * Drives the obj Lua API through scripted scene objects and checks results two ways: Lua globals
 * read back as strings with CheckVariable, and the Unity objects themselves. Each test creates its
 * objects with Scripted and calls Host.Step, during which the scripts run. The first two tests
 * then call ExecuteScript on the same object, so stored indexes, pushed states and globals from
 * the first run are still there. The input test instead sets RunEveryInterval, so one script
 * reruns on each step and reads the input set between steps.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Names and activation, transforms, helpers and input from Lua and the rules under them.</summary>
public class LuaObjectTests : SceneTest
{
    /// <summary>
    /// Reads each named Lua global as a string in the order given, so one Assert.Equal compares
    /// many results by position.
    /// </summary>
    static string[] Vars(RunLUA run, params string[] names) => names.Select(run.CheckVariable).ToArray();

    [Fact]
    public void NamesTagsLayersUidsAndActivation()
    {
        RunLUA b = Scripted("b", "", "Player");
        // This UID of 3 is what getUID reports as old, before setUID replaces it with 9.
        b.gameObject.AddComponent<ObjUID>().myUID = 3;
        // tryStore finds b by its Player tag, and index -1 means the scripted object itself, so
        // Mine lands on a and Other on b. setLayer takes the name before the index, unlike the
        // setStored calls.
        RunLUA a = Scripted("a", @"local i = obj.tryStore('Player')
            obj.setStoredName(i, 'Bee') name = obj.getStoredName(i)
            obj.setStoredCustomName(-1, 'Mine') custom = obj.getStoredCustomName()
            obj.setStoredCustomName(i, 'Other') other = obj.getStoredCustomName(i)
            obj.setStoredTag(i, 'waypoint') tag = obj.getStoredTag(i)
            obj.setLayer('Water', i) layer = obj.getLayer(i)
            old = obj.getUID(i) obj.setUID(9, i) uid = obj.getUID(i)
            obj.setStoredActive(i, false) obj.setStoredActive(-1, true) obj.debugLog('named')");
        Host.Step();
        // Tags read back with a capital first letter ('waypoint' as Waypoint, 'special' as Special
        // below), while custom names keep their case.
        Assert.Equal(new[] { "Bee", "Mine", "Other", "Waypoint", "Water", "3", "9" }, Vars(a, "name", "custom", "other", "tag", "layer", "old", "uid"));
        // Water is Unity's built-in layer 4.
        Assert.Equal(4, b.gameObject.layer);
        Assert.False(b.gameObject.activeSelf);
        Assert.True(a.gameObject.activeSelf);
        // The log line puts the object name and its custom name ahead of the message.
        Assert.Contains("[a - Mine] named", Host.Logs);
        // setAllActive brings back b, which was switched off above, and setAllTags reaches b too;
        // the last call switches a itself off.
        a.ExecuteScript("obj.setAllActive(true) obj.setAllTags('special') obj.setStoredActive(-1, false)", false, false);
        Assert.True(b.gameObject.activeSelf);
        Assert.Equal("Special", b.gameObject.tag);
        Assert.False(a.gameObject.activeSelf);
    }

    [Fact]
    public void TransformsHierarchyAndStates()
    {
        Scripted("b", "", "Player").transform.position = new Vector3(0, 0, 5);
        // Trace: moving to 1,2,3 and translating by 0,1,0 gives 1,3,3. Orienting to 90 and
        // rotating by 90 gives 180, and scaling to 2 then resizing by 1 on x gives 3. Parenting
        // under b at 0,0,5 makes the local position 1,3,-2, and moveToParent puts a at b's
        // position plus 0,1,0, which is 0,1,5.
        RunLUA a = Scripted("a", @"obj.moveStored('1,2,3') obj.translateStored('0,1,0') pos = obj.getPos()
            obj.pushState()
            obj.orientStored('0,90,0') obj.rotateStored('0,90,0') ey = obj.roundToDP(obj.getEulerY(), 1)
            obj.scaleStored('2,2,2') obj.resizeStored('1,0,0') sx = obj.getScaleX()
            local b = obj.tryStore('Player')
            obj.setParent(-1, b) lp = obj.getPos(-1, true)
            obj.moveToParent(-1, '0,1,0') wp = obj.getPos()");
        Host.Step();
        Assert.Equal(new[] { "1,3,3", "180", "3", "1,3,-2", "0,1,5" }, Vars(a, "pos", "ey", "sx", "lp", "wp"));
        Assert.Equal("b", a.transform.parent.name);
        // popState restores the state pushed before orienting: position 1,3,3, no parent and unit
        // scale. lookAt(-1, 0) then turns a toward stored index 0, which is b.
        a.ExecuteScript("obj.popState() back = obj.getPos() obj.lookAt(-1, 0)", false, false);
        Assert.Equal("1,3,3", a.CheckVariable("back"));
        Assert.Null(a.transform.parent);
        Assert.Equal(Vector3.one, a.transform.localScale);
        // From 1,3,3 toward b at 0,0,5 the direction is -1,-3,2.
        Vector3 dir = new Vector3(-1, -3, 2).normalized;
        Assert.True(Vector3.Distance(dir, a.transform.forward) < 1e-4f);
        // The second popState, with nothing pushed since the last pop, does not bring back the
        // unrotated state, so forward stays as the quaternion set it.
        a.ExecuteScript("obj.setQuaternion(-1, '0,0,1,0') obj.popState()", false, false);
        Assert.Equal(Vector3.back, a.transform.forward);
    }

    [Fact]
    public void VectorMathStringsAndRandom()
    {
        // lerp with t of -0.5 gives 5, the same as 0.5. qarp(0, 10, 0, 0.5) also gives 5, as a
        // quadratic curve through 0, 10 and 0: 0.25×0 + 0.5×10 + 0.25×0.
        RunLUA a = Scripted("a", @"dist = obj.distVector3(0, 0, 0, 3, 4, 0) diff = obj.diffVector3(5, 5, 5, 1, 2, 3)
            scaled = obj.scaleVector3(1, 2, 3, 2) added = obj.addVector3('1,2,3', '1,1,1')
            deg = obj.roundToDP(obj.radToDeg(math.pi), 1) lerp = obj.lerp(0, 10, -0.5) qarp = obj.qarp(0, 10, 0, 0.5)
            touch = obj.checkSphereTouch('0,0,0', 2, '3,0,0', 4) inside = obj.inBox('1,1,1', '0,0,0', 2, 2, 2)
            empty = obj.isNull(obj.getDictString('x'))
            elem = obj.getElement('a,b,c', 2) part = obj.split('a,b,c', ',', 2) rep = obj.replace('a-b', '-', '+')
            mult = obj.multiplyString('ab', 3) joined = obj.joinString('a', 'b', 'c') vec = obj.toVector3(1, 2, 3)
            later = obj.compareTime('10:00', '9:30') picked = obj.pick('x,x') r = obj.random(1, 4, true)");
        Host.Step();
        Assert.Equal(new[] { "5", "4,3,2", "2,4,6", "2,3,4", "180", "5", "5", "0", "true", "true" },
            Vars(a, "dist", "diff", "scaled", "added", "deg", "lerp", "qarp", "touch", "inside", "empty"));
        // getElement counts from 1, so index 2 is b, while split counts from 0, so index 2 is c.
        // compareTime returns 1 when the first time is the later one.
        Assert.Equal(new[] { "b", "c", "a+b", "ababab", "abc", "1,2,3", "1", "x" },
            Vars(a, "elem", "part", "rep", "mult", "joined", "vec", "later", "picked"));
        // Lua writes numbers with a dot, so the text is parsed with the invariant culture.
        Assert.InRange(double.Parse(a.CheckVariable("r"), CultureInfo.InvariantCulture), 1, 4);
    }

    [Fact]
    public void AngleSignAndStringPartsCountRight()
    {
        // In every case here the result is the sign of the second angle minus the first. For
        // example, -45 minus -90 is 45, giving 1, and equal angles give 0.
        RunLUA a = Scripted("a", @"d1 = obj.dirToAngle(-90, -45) d2 = obj.dirToAngle(-45, -90) d3 = obj.dirToAngle(10, 30)
            d4 = obj.dirToAngle(30, 10) d5 = obj.dirToAngle(-10, 20) d6 = obj.dirToAngle(20, 20)
            s1 = obj.substr('hello', 1) s2 = obj.substr('hello', 0, 5) s3 = obj.substr('hello', 1, 2) s4 = obj.substr('hello', 1, 5)
            h1 = obj.divideString('abcdefg', 2) h2 = obj.divideString('abcdefg', -2) h3 = obj.divideString('abcdef', 3)");
        Host.Step();
        Assert.Equal(new[] { "1", "-1", "1", "-1", "1", "0" }, Vars(a, "d1", "d2", "d3", "d4", "d5", "d6"));
        // substr counts from 0 and takes a length: from 1 for 2 gives el. From 1 for 5 runs past
        // the end and gives an empty string rather than ello.
        Assert.Equal(new[] { "ello", "hello", "el", "" }, Vars(a, "s1", "s2", "s3", "s4"));
        // divideString(s, n) returns the first 1/n of s, rounded up, and a negative n returns the
        // last part. Seven characters halved give 4, so abcd and defg share d; six divided by 3
        // gives ab.
        Assert.Equal(new[] { "abcd", "defg", "ab" }, Vars(a, "h1", "h2", "h3"));
    }

    [Fact]
    public void InputPolledEachFrame()
    {
        Screen.SetResolution(800, 600, true);
        // Input is set before the script exists, so the first step already sees it.
        Input.SetKey(KeyCode.Space, true);
        Input.SetMouseButton(1, true);
        Input.SetKey(KeyCode.JoystickButton2, true);
        Input.SetKey(KeyCode.Joystick1Button0, true);
        Input.SetAxis("Horizontal", -0.15f);
        Input.SetMousePosition(new Vector3(640, 360, 0));
        RunLUA a = Scripted("a", @"key = obj.checkKey('space') jump = obj.checkInput('Jump') mouse = obj.checkMouseButton(1)
            pad = obj.checkGamepad(2) pad0 = obj.checkGamepad(0, 1) ax = obj.checkAxis('Horizontal', 0.2) pos = obj.checkMousePos() on = obj.mouseOnScreen()
            w = obj.getScreenWidth() h = obj.getScreenHeight()");
        // With a 0.01 interval the script reruns on each Host.Step, so the second step reads the
        // changed input without an ExecuteScript.
        a.RunEveryInterval = true;
        a.RunInterval = 0.01f;
        Host.Step();
        // checkAxis with 0.2 reports the -0.15 axis as 0. Button 0 of joystick 1 answers
        // checkGamepad(0, 1), and 640,360 lies inside the 800 by 600 screen.
        Assert.Equal(new[] { "true", "true", "true", "true", "true", "0", "640,360", "true", "800", "600" },
            Vars(a, "key", "jump", "mouse", "pad", "pad0", "ax", "pos", "on", "w", "h"));
        Input.SetKey(KeyCode.Space, false);
        Input.SetAxis("Horizontal", -0.5f);
        Input.SetMousePosition(new Vector3(900, 10, 0));
        Host.Step();
        // Releasing Space clears both the key and Jump. -0.5 passes the 0.2 threshold and is
        // reported as it is, and an x of 900 lies past the 800 width.
        Assert.Equal(new[] { "false", "false", "-0.5", "false" }, Vars(a, "key", "jump", "ax", "on"));
    }
}
