// Stands in for the Oculus Integration SDK's OVRInput: controller buttons, touches and axes as plain device state that the
// host sets before a frame (SetButton/SetTouch/SetAxis1D/SetAxis2D are the stand-in's own API).
using System.Collections.Generic;
using UnityEngine;

public static partial class OVRInput
{
    [System.Flags]
    public enum Button
    {
        None = 0, One = 1, Two = 2, Three = 4, Four = 8, Start = 16, PrimaryThumbstick = 32, SecondaryThumbstick = 64,
        PrimaryIndexTrigger = 128, SecondaryIndexTrigger = 256, PrimaryHandTrigger = 512, SecondaryHandTrigger = 1024, Any = ~None
    }

    [System.Flags]
    public enum Touch { None = 0, One = 1, Two = 2, Three = 4, Four = 8, PrimaryThumbRest = 16, SecondaryThumbRest = 32, Any = ~None }

    public enum Axis1D { None = 0, PrimaryIndexTrigger, SecondaryIndexTrigger, PrimaryHandTrigger, SecondaryHandTrigger }
    public enum Axis2D { None = 0, PrimaryThumbstick, SecondaryThumbstick }

    // A query matches the controllers it names; Active and All match any.
    [System.Flags]
    public enum Controller { None = 0, LTouch = 1, RTouch = 2, Touch = 3, Remote = 4, Gamepad = 16, Active = unchecked((int)0x80000000), All = ~None }

    // Held, went down this frame; buttons at [c, 0], touches at [c, 1].
    static readonly Dictionary<(Controller, int), long> s_Held = new Dictionary<(Controller, int), long>(), s_Down = new Dictionary<(Controller, int), long>();
    static readonly Dictionary<(Controller, Axis1D), float> s_Axis1D = new Dictionary<(Controller, Axis1D), float>();
    static readonly Dictionary<(Controller, Axis2D), Vector2> s_Axis2D = new Dictionary<(Controller, Axis2D), Vector2>();

    static bool Matches(Controller stored, Controller asked)
    {
        // A stored or asked Active matches every controller here, while the SDK resolves Active to
        // the one controller currently in use.
        return (stored & asked) != 0 || ((stored | asked) & Controller.Active) != 0;
    }

    static bool Any(Dictionary<(Controller, int), long> map, int kind, long bits, Controller asked)
    {
        foreach (var e in map)
            if (e.Key.Item2 == kind && Matches(e.Key.Item1, asked) && (e.Value & bits) != 0) return true;
        return false;
    }

    public static bool GetDown(Button button, Controller controllerMask = Controller.Active) { return Any(s_Down, 0, (long)button, controllerMask); }
    public static bool GetDown(Touch touch, Controller controllerMask = Controller.Active) { return Any(s_Down, 1, (long)touch, controllerMask); }

    // The reading of largest size among the matching controllers.
    public static float Get(Axis1D axis, Controller controllerMask = Controller.Active)
    {
        float value = 0f;
        foreach (var e in s_Axis1D)
            if (e.Key.Item2 == axis && Matches(e.Key.Item1, controllerMask) && Mathf.Abs(e.Value) > Mathf.Abs(value)) value = e.Value;
        return value;
    }

    public static Vector2 Get(Axis2D axis, Controller controllerMask = Controller.Active)
    {
        Vector2 value = new Vector2(0f, 0f);
        foreach (var e in s_Axis2D)
            if (e.Key.Item2 == axis && Matches(e.Key.Item1, controllerMask) && e.Value.magnitude > value.magnitude) value = e.Value;
        return value;
    }

    static void Set(int kind, long bits, Controller controller, bool down)
    {
        var key = (controller, kind);
        long heldBefore, downBefore;
        s_Held.TryGetValue(key, out heldBefore); s_Down.TryGetValue(key, out downBefore);
        long now = down ? heldBefore | bits : heldBefore & ~bits;
        s_Held[key] = now;
        s_Down[key] = downBefore | (now & ~heldBefore);
    }

    // Stand-in API for the host: controller state for the coming frame.
    public static void SetButton(Button button, Controller controller, bool down) { Set(0, (long)button, controller, down); }
    public static void SetTouch(Touch touch, Controller controller, bool down) { Set(1, (long)touch, controller, down); }
    public static void SetAxis1D(Axis1D axis, Controller controller, float value) { s_Axis1D[(controller, axis)] = value; }
    public static void SetAxis2D(Axis2D axis, Controller controller, Vector2 value) { s_Axis2D[(controller, axis)] = value; }

    /// <summary>
    /// Down flags last until this is called, so GetDown stays true across frames if the host never
    /// calls it, whereas the SDK's GetDown is true only in the frame of the press.
    /// </summary>
    internal static void InternalEndFrame() { s_Down.Clear(); }

    internal static void InternalReset()
    {
        s_Held.Clear(); s_Down.Clear(); s_Axis1D.Clear(); s_Axis2D.Clear();
        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Off;
    }
}
