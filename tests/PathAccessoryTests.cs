/*
 * Drives scripted objects through whole frames of the scene host and checks two script features:
 * followers that walk numbered waypoints, and accessories hung on an object. Each waypoint and
 * owner is a RunLUA whose script runs at start. A test sets these up, advances the host a known
 * number of steps, then reads transforms, component state and script variables. Step counts are
 * picked so each expected position can be worked out from speed, distance and wait times.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Waypoints and followers; accessories.</summary>
public class PathAccessoryTests : SceneTest
{
    /// <summary>
    /// Waypoints sit on the ground plane and the second coordinate becomes z, so Point(2, 2, ...)
    /// stands at (2, 0, 2).
    /// </summary>
    static void Point(float x, float z, string lua)
    {
        Scripted("wp", lua).transform.position = new Vector3(x, 0, z);
    }

    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.1f;

    [Fact]
    public void FollowerWalksItsPathWaitsAndRunsArriveScripts()
    {
        // The third makeWaypoint argument is the wait in seconds at that point, and only point 1
        // waits. From (-1,0,0) at 4 units a second, the walker covers 1 unit to point 0 and 2 more
        // to point 1, arriving at 0.75 s.
        Point(0, 0, "obj.makeWaypoint(1, 0, 0)");
        Point(2, 0, "obj.makeWaypoint(1, 1, 0.5)");
        Point(2, 2, "obj.makeWaypoint(1, 2, 0) obj.waypointScript('done = obj.followerCurrPoint()')");
        RunLUA walker = Scripted("walker", "obj.followPath(1, 0) obj.followerMoveSpd(4)");
        walker.transform.position = new Vector3(-1, 0, 0);

        Host.Run(30); // 0.5 s at 4/s: past point 0, halfway to point 1
        Assert.True(Near(new Vector3(1, 0, 0), walker.transform.position));
        // The stretch from point 0 to point 1 runs along +x, which is a yaw of 90 degrees.
        Assert.Equal(90f, walker.transform.eulerAngles.y, 2);
        walker.ExecuteScript("at = obj.followerCurrPoint()", false, false);
        Assert.Equal("1", walker.CheckVariable("at"));

        // Total time is now 1.2 s. That is still inside the half-second wait, so the walker stands
        // on point 1.
        Host.Run(42); // arrived at point 1 after 0.75 s and waits there until 1.25 s
        Assert.True(Near(new Vector3(2, 0, 0), walker.transform.position));
        // Total time is now 2.2 s. The walker left point 1 at 1.25 s and needed 0.5 s for the 2
        // units to point 2, so it has arrived and stopped.
        Host.Run(60);
        Assert.True(Near(new Vector3(2, 0, 2), walker.transform.position));
        // The arrive script runs with the walker as obj, so done is stored among the walker's
        // variables.
        Assert.Equal("2", walker.CheckVariable("done"));
        // Point 2 leads to no further path, so the follower turns itself off after arriving.
        Assert.False(walker.m_Follower.isActive);
    }

    [Fact]
    public void JunctionsAndPathEndsLeadOntoTheNamedPath()
    {
        // Each waypoint appends its own label to the visiting follower's seen variable, so the
        // string records the order of visits. Labels read path.point.
        string log = "obj.makeWaypoint({0}) obj.waypointScript(\"seen = (seen or '') .. '{1} '\")";
        Point(0, 0, string.Format(log, "1, 0, 0", "1.0"));
        // Point 1.1 is a junction naming paths 2 and 1. Point 2.6 names path 3 as the place its
        // path leads to. Point 2.5 names path 1 for the way back.
        Point(1, 0, string.Format(log, "1, 1, 0, -1, true, '2', '1'", "1.1"));
        Point(2, 0, string.Format(log, "1, 2, 0", "1.2"));
        Point(1, 2, string.Format(log, "2, 6, 0, -1, false, '3'", "2.6"));
        Point(1, 1, string.Format(log, "2, 5, 0, -1, false, '', '1'", "2.5"));
        Point(0, 3, string.Format(log, "3, 0, 0", "3.0"));
        // Point 3.1 clears itself, which leaves 3.0 as the end of path 3.
        Point(0, 4, "obj.makeWaypoint(3, 1, 0) obj.clearWaypoint()");
        // With random paths on, the walker is still expected to take path 2 at the junction and
        // enter it at point 5.
        RunLUA walker = Scripted("walker", "obj.followRandomPath(true) obj.followPath(1, 0) obj.followerMoveSpd(10)");
        // Going back, a path is entered at its highest point and a junction may keep to its own path.
        RunLUA back = Scripted("back", "obj.followPath(2, 6, false) obj.followerMoveSpd(10) obj.followerForceAng(30)");

        Host.Run(120);
        Assert.Equal("1.0 1.1 2.5 2.6 3.0 ", walker.CheckVariable("seen"));
        Assert.True(Near(new Vector3(0, 0, 3), walker.transform.position));
        Assert.Equal(3, walker.m_Follower.pathNo);
        Assert.False(walker.m_Follower.isActive);
        // The second follower keeps its own seen variable. It walks 2.6 back to 2.5, then onto
        // path 1 at 1.2 and down to 1.0.
        Assert.Equal("2.6 2.5 1.2 1.1 1.0 ", back.CheckVariable("seen"));
        // followerForceAng holds the yaw at 30 degrees whatever the direction of travel.
        Assert.Equal(30f, back.transform.eulerAngles.y, 2);
    }

    /// <summary>
    /// Calls Program.RegisterAccessory before making the owner. The owner is placed at x = 10 so
    /// accessory positions can be told apart from the origin.
    /// </summary>
    RunLUA Owner()
    {
        Program.RegisterAccessory();
        RunLUA owner = Scripted("owner", "");
        owner.transform.position = new Vector3(10, 0, 0);
        return owner;
    }

    [Fact]
    public void AccessoryFollowsItsOffsetsAndLookAndCopiesToAnotherObject()
    {
        File.WriteAllBytes(Path.Combine(DataDir, "hat.png"),
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 8, 0, 0, 0, 4 });
        RunLUA owner = Owner();
        // The accessory added as 'Hat' is addressed as 'hat' here and is later found under that
        // key.
        owner.script = @"obj.addAccessory('Hat', 'hat.png', '0,1,0', '0,90,0', '2,2,2')
            obj.setAccessoryOffsetPos('hat', '0,0.5,0')
            obj.setAccessoryColor('hat', '1,0,0')
            obj.setAccessoryShadows('hat', false)
            obj.setAccessoryLit('hat', false)
            obj.tryStore('Player') obj.accessoryCopyTo(0, 'hat')";
        // The twin is tagged Player, so tryStore('Player') finds it as stored object 0, the target
        // of accessoryCopyTo.
        RunLUA twin = Scripted("twin", "", "Player");
        Host.Run(3);

        Accessory hat = owner.myAccessories["hat"];
        // The world position is the owner's (10,0,0), plus the added position (0,1,0), plus the
        // offset (0,0.5,0).
        Assert.True(Near(new Vector3(10, 1.5f, 0), hat.transform.position));
        Assert.Equal(90f, hat.transform.eulerAngles.y, 2);
        Assert.Equal(new Vector3(2, 2, 2), hat.transform.localScale);
        Transform lit = hat.transform.Find("Lit"), unlit = hat.transform.Find("Unlit");
        // With lighting off, the Unlit child is shown and the Lit child is hidden.
        Assert.False(lit.gameObject.activeSelf);
        Assert.True(unlit.gameObject.activeSelf);
        MeshRenderer look = unlit.GetComponent<MeshRenderer>();
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, look.shadowCastingMode);
        Assert.Equal(new Color(1, 0, 0, 1), look.material.color);
        // The texture size comes from the file written at the start of the test.
        Assert.Equal((8, 4), (look.material.mainTexture.width, look.material.mainTexture.height));

        Accessory copy = twin.myAccessories["hat"];
        Assert.Same(twin.transform, copy.transform.parent);
        Assert.Equal(("hat.png", new Color(1, 0, 0, 1), true), (copy.materialName, copy.color, copy.unlit));

        owner.ExecuteScript("obj.setAccessoryVisible('hat', false)", false, false);
        Host.Step();
        // Hiding the accessory turns off both of its children.
        Assert.False(lit.gameObject.activeSelf || unlit.gameObject.activeSelf);
    }

    [Fact]
    public void NestedAccessoriesFollowTheirParentAndGoWithIt()
    {
        RunLUA owner = Owner();
        owner.script = @"obj.addAccessory('hat', '', '0,1,0') obj.addAccessory('badge', '', '0,0.5,0')
            obj.addAccessory('scarf') obj.accessoryParentTo('badge', 'hat') parent = obj.getAccessoryParent('badge')";
        Host.Run(2);
        Accessory hat = owner.myAccessories["hat"], badge = owner.myAccessories["badge"], scarf = owner.myAccessories["scarf"];
        Assert.Equal("hat", owner.CheckVariable("parent"));
        // Nested under the hat, the badge's height is the hat's 1 plus its own 0.5.
        Assert.True(Near(new Vector3(10, 1.5f, 0), badge.transform.position));

        owner.ExecuteScript("obj.accessoryUnparent('badge')", false, false);
        Host.Step();
        // Unparenting returns the badge to the owner and removes it from the hat's child list. Its
        // offset then counts from the owner alone.
        Assert.Same(owner.transform, badge.transform.parent);
        Assert.Empty(hat.myChildren);
        Assert.True(Near(new Vector3(10, 0.5f, 0), badge.transform.position));

        owner.ExecuteScript("obj.accessoryParentTo('badge', 'hat') obj.deleteAccessory('hat') left = obj.listAccessories()", false, false);
        Host.Step();
        Assert.Equal("scarf", owner.CheckVariable("left"));
        // Deleting the hat also removes the badge parented to it. Unity's overloaded == reports
        // destroyed objects as null.
        Assert.True(hat == null && badge == null);

        Object.Destroy(owner.gameObject);
        Host.Step();
        // Destroying the owner destroys its remaining accessory as well.
        Assert.True(scarf == null);
    }
}
