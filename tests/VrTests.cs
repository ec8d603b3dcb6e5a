/*
 * Checks the VR script calls against a simulated headset. Hand objects are found by tag, OVRInput
 * values are set directly, and a script reads them back or moves things. Hands are numbered 0 for
 * none, 1 for left and 2 for right in m_VRHand and grabHand. 'main' means the right hand until the
 * hands are flipped. The grab tests advance single steps while moving a hand, checking that a held
 * object copies its hand's pose and that a released one stays put.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>VR mode, hands and controllers; grabbing.</summary>
public class VrTests : SceneTest
{
    /// <summary>
    /// Each hand gets a BoxCollider, so the hand-collider switches and grab contact have a collider
    /// to act on.
    /// </summary>
    static GameObject Hand(string tag, Vector3 pos)
    {
        GameObject hand = new GameObject(tag);
        hand.tag = tag;
        hand.transform.position = pos;
        hand.AddComponent<BoxCollider>();
        return hand;
    }

    [Fact]
    public void VrHandsAndControllersReachTheHeadset()
    {
        GameObject left = Hand("VR_Hand_Left", new Vector3(-1, 1, 0));
        GameObject right = Hand("VR_Hand_Right", new Vector3(1, 1, 0));
        right.transform.localEulerAngles = new Vector3(0, 90, 0);
        MeshRenderer leftLook = left.AddComponent<MeshRenderer>();
        OVRPlayerController player = new GameObject("player").AddComponent<OVRPlayerController>();
        VRBodyHide hide = player.gameObject.AddComponent<VRBodyHide>();
        // VRBodyHide's LeftHand field is private, so it is filled through reflection.
        typeof(VRBodyHide).GetField("LeftHand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(hide, leftLook);
        LevelHandler.showVRHands = true;
        // Left index trigger is 0.25, right index 0.75, right grip 0.5, right stick (0.05,0.5),
        // and the right button One is down.
        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryIndexTrigger, OVRInput.Controller.LTouch, 0.25f);
        OVRInput.SetAxis1D(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.RTouch, 0.75f);
        OVRInput.SetAxis1D(OVRInput.Axis1D.SecondaryHandTrigger, OVRInput.Controller.RTouch, 0.5f);
        OVRInput.SetAxis2D(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.RTouch, new Vector2(0.05f, 0.5f));
        OVRInput.SetButton(OVRInput.Button.One, OVRInput.Controller.RTouch, true);
        RunLUA run = Scripted("torch", @"
            before = obj.isVR() obj.forceVR() after = obj.isVR()
            obj.parentToHand('main', '0,0.5,0', '0,0,0')
            pos = obj.getHandPos('secondary') eul = obj.getHandEuler('right')
            btn = obj.buttonVR('one') other = obj.buttonVR('two')
            tm = obj.triggerVR('main', 'trig') ts = obj.triggerVR('secondary', 'trig')
            grip = obj.triggerVR('main', 'grip', 0.6) stick = obj.thumbstickVR('main', 0.1)
            obj.setHandColliderOn('secondary', false)
            cols = tostring(obj.handColliderOn('s')) .. tostring(obj.handColliderOn('m'))
            obj.setHandsVisible(false)
            obj.setVRLeftHanded(true) flipped = obj.triggerVR('main', 'trig')
            obj.smoothTurnVR()
            obj.noTurnVR()");
        Host.Run(2);

        string V(string name) => run.CheckVariable(name);
        Assert.Equal(("false", "true"), (V("before"), V("after")));
        Assert.Same(right.transform, run.transform.parent);
        // Parented to the right hand at (1,1,0) with a local offset of (0,0.5,0), the torch sits
        // at (1,1.5,0). The hand's yaw does not move an offset along y.
        Assert.True(Vector3.Distance(new Vector3(1, 1.5f, 0), run.transform.position) < 1e-4f);
        Assert.Equal("-1,1,0", V("pos"));
        Assert.Equal(90f, float.Parse(V("eul").Split(',')[1]), 3);
        Assert.Equal(("true", "false"), (V("btn"), V("other")));
        // "main" is the right (secondary) controller, "secondary" the left, until flipVRHands.
        Assert.Equal(("0.75", "0.25", "0.25"), (V("tm"), V("ts"), V("flipped")));
        // Grip 0.5 is under the 0.6 threshold, so it reads 0. The stick's x of 0.05 is under the
        // 0.1 dead zone and reads 0, while its y of 0.5 passes.
        Assert.Equal(("0", "0,0.5"), (V("grip"), V("stick")));
        // 's' and 'm' are accepted for secondary and main. The secondary (left) collider was
        // turned off.
        Assert.Equal("falsetrue", V("cols"));
        Assert.False(left.GetComponent<BoxCollider>().enabled);
        // setHandsVisible(false) disables the left-hand renderer given to VRBodyHide.
        Assert.False(leftLook.enabled);
        Assert.True(player.flipHands);
        // noTurnVR runs after smoothTurnVR, so the last call wins: no rotation and no snapping.
        Assert.False(player.EnableRotation);
        Assert.False(player.SnapRotation);
    }

    [Fact]
    public void GrabbedObjectFollowsItsHandAndStaysWhereReleased()
    {
        GameObject right = Hand("VR_Hand_Right", new Vector3(1, 1, 0));
        // The ball is grabbed by 'main' before any hand moves, and grabHand reports 2, the right
        // hand.
        RunLUA ball = Scripted("ball", "obj.setGrabbable(true) obj.setGrabbed('main', true) hand = obj.grabHand()");
        Host.Step();
        right.transform.position = new Vector3(2, 1, 0);
        right.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Step();
        Assert.Equal("2", ball.CheckVariable("hand"));
        // The ball takes the hand's position and rotation exactly, keeping no offset from where it
        // was grabbed.
        Assert.Equal(new Vector3(2, 1, 0), ball.transform.position);
        Assert.Equal(right.transform.rotation, ball.transform.rotation);

        // setGrabbed(hand, false) lets go.
        ball.ExecuteScript("obj.setGrabbed('main', false) held = obj.isGrabbed()", false, false);
        right.transform.position = new Vector3(3, 1, 0);
        Host.Step();
        Assert.Equal(("false", 0), (ball.CheckVariable("held"), ball.m_VRHand));
        // Released at (2,1,0), the ball stays there after the hand moves on to (3,1,0).
        Assert.Equal(new Vector3(2, 1, 0), ball.transform.position);
        // An object no longer grabbable does not follow the hand it still names.
        ball.ExecuteScript("obj.setGrabbed('main', true) obj.setGrabbable(false)", false, false);
        Host.Step();
        // The hand is still at (3,1,0), so the ball staying at (2,1,0) shows it did not follow.
        Assert.Equal(new Vector3(2, 1, 0), ball.transform.position);
    }

    [Fact]
    public void DefaultGrabHoldsTheTouchedObjectWhileTheGripIsSqueezed()
    {
        GameObject left = Hand("VR_Hand_Left", new Vector3(0, 1, 0));
        // A trigger collider with a kinematic rigidbody lets the physics engine report the overlap
        // with the ball without pushing it.
        left.GetComponent<BoxCollider>().isTrigger = true;
        left.AddComponent<Rigidbody>().isKinematic = true;
        left.AddComponent<DefaultGrab>();
        RunLUA ball = Scripted("ball", "obj.setGrabbable(true) obj.enableDefaultVRGrab(true) on = obj.getDefaultVRGrab()");
        ball.gameObject.AddComponent<BoxCollider>();
        // The ball's box overlaps the hand's box, so squeezing the grip grabs it.
        ball.transform.position = new Vector3(0, 1, 0.2f);
        Host.Step();
        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch, 1f);
        Host.Step();
        left.transform.position = new Vector3(0, 2, 0);
        Host.Step();
        Assert.Equal(("true", 1), (ball.CheckVariable("on"), ball.m_VRHand));
        // While held, the ball moves to the hand's exact position and drops its 0.2 z offset.
        Assert.Equal(new Vector3(0, 2, 0), ball.transform.position);

        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch, 0f);
        left.transform.position = new Vector3(0, 3, 0);
        Host.Step();
        Assert.Equal(0, ball.m_VRHand);
        // With the grip released, the hand number goes back to 0 and the ball stays where the hand
        // left it.
        Assert.Equal(new Vector3(0, 2, 0), ball.transform.position);

        // The held object destroyed while gripped: once the grip is let go, the hand grabs again.
        left.transform.position = new Vector3(0, 6, 0);
        // The hand is moved 4 units away from the ball, so only the new cup can be touched.
        Host.Step();
        RunLUA cup = Scripted("cup", "");
        cup.gameObject.AddComponent<BoxCollider>();
        cup.transform.position = left.transform.position;
        Host.Step();
        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch, 1f);
        Host.Step();
        Assert.Equal(1, cup.m_VRHand);
        // The cup is destroyed while it is still gripped.
        Object.Destroy(cup.gameObject);
        Host.Step();
        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch, 0f);
        // Releasing the grip after that clears the hand, so the next squeeze over the ball grabs
        // the ball.
        Host.Step();
        left.transform.position = ball.transform.position;
        Host.Step();
        OVRInput.SetAxis1D(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.LTouch, 1f);
        Host.Step();
        Assert.Equal(1, ball.m_VRHand);
    }
}
