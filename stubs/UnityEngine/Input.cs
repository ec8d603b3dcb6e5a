// Stands in for the Unity engine's input and display devices (Input, Touch, Cursor, Screen, Display, WebCamTexture):
// plain device state that the host sets before a frame (the Set* members are the stand-in's own API) and the project reads.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public partial struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Dictionary<string, KeyCode> s_KeyNames;
        static Touch[] s_Touches = new Touch[0];

        // The Input Manager's default buttons and axes: name, keys giving -1, keys giving +1.
        static readonly (string, KeyCode[], KeyCode[])[] s_Defaults =
        {
            ("Horizontal", new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D }),
            ("Vertical", new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W }),
            ("Fire1", new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.Mouse0 }),
            ("Fire2", new KeyCode[0], new[] { KeyCode.LeftAlt, KeyCode.Mouse1 }),
            ("Fire3", new KeyCode[0], new[] { KeyCode.LeftShift, KeyCode.Mouse2 }),
            ("Jump", new KeyCode[0], new[] { KeyCode.Space }),
            ("Submit", new KeyCode[0], new[] { KeyCode.Return, KeyCode.KeypadEnter }),
            ("Cancel", new KeyCode[0], new[] { KeyCode.Escape }),
            ("Mouse X", new KeyCode[0], new KeyCode[0]), ("Mouse Y", new KeyCode[0], new KeyCode[0]), ("Mouse ScrollWheel", new KeyCode[0], new KeyCode[0]),
        };

        // Input's own defaults only: what the host set on the other devices before this is kept.
        static Input() { foreach (var axis in s_Defaults) s_Axes[axis.Item1] = 0f; }

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // The value set by the host plus the axis' keys, in -1..1; a name the Input Manager lacks throws, as in Unity.
        public static float GetAxis(string axisName)
        {
            float value;
            if (!s_Axes.TryGetValue(axisName, out value)) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            // Pressed keys move the value straight to -1 or +1 here, while Unity's GetAxis eases
            // keyboard axes towards those values over several frames, as only GetAxisRaw does not.
            foreach (var axis in s_Defaults)
                if (axis.Item1 == axisName)
                {
                    foreach (KeyCode k in axis.Item2) if (GetKey(k)) { value -= 1f; break; }
                    foreach (KeyCode k in axis.Item3) if (GetKey(k)) { value += 1f; break; }
                }
            // The clamp also covers the mouse axes, which only ever hold what the host set: Unity
            // derives them from mouse movement and does not limit them to -1..1.
            return Mathf.Clamp(value, -1f, 1f);
        }

        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }

        // Unity's key names: "a", "1", "[1]", "up", "left shift", "left ctrl", "mouse 0", "joystick 1 button 2", "f1", ...
        static KeyCode KeyOf(string name)
        {
            if (s_KeyNames == null)
            {
                s_KeyNames = new Dictionary<string, KeyCode>();
                foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                {
                    string n = k.ToString();
                    if (n.StartsWith("Alpha")) n = n.Substring(5);
                    else if (n.StartsWith("Keypad") && n.Length == 7) n = "[" + n.Substring(6) + "]";
                    else if (n == "KeypadEnter") n = "enter";
                    else if (n.EndsWith("Arrow")) n = n.Substring(0, n.Length - 5);
                    else n = Regex.Replace(n.Replace("Control", "Ctrl"), "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])", " ");
                    s_KeyNames[n.ToLowerInvariant()] = k;
                }
            }
            KeyCode key;
            if (name == null || !s_KeyNames.TryGetValue(name.ToLowerInvariant(), out key)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return key;
        }

        // Stand-in API for the host: device state for the coming frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? s_Held.Add(key) : s_Held.Remove(key)) (down ? s_Down : s_Up).Add(key);
        }

        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        internal static void InternalEndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            OVRInput.InternalEndFrame();
        }

        internal static void InternalReset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear();
            foreach (var axis in s_Defaults) s_Axes[axis.Item1] = 0f;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            Screen.SetResolution(1920, 1080, true);
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            Display.displays = new[] { new Display() };
            WebCamTexture.SetDevices();
            OVRInput.InternalReset();
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once here and fullscreen is ignored, while Unity switches
            // the resolution only once the current frame has finished.
            Screen.width = width; Screen.height = height;
        }
    }

    // A display the device has; the host may put more in displays.
    public partial class Display
    {
        public static Display[] displays = { new Display() };
        /// <summary>
        /// Every display here starts inactive, the main one included, while in Unity the primary
        /// display is active from the start.
        /// </summary>
        public bool active { get; private set; }
        public void Activate() { active = true; }
    }

    public partial struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public partial class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get; private set; } = new WebCamDevice[0];

        // Stand-in API: the cameras the device reports.
        public static void SetDevices(params string[] names)
        {
            devices = Array.ConvertAll(names, n => new WebCamDevice { name = n });
        }
    }
}
