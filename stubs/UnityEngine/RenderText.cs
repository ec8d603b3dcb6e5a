// Stands in for part of the Unity engine: 3D text meshes and the immediate-mode GUI event.
// Data holders only: values read back as set; no text is laid out or drawn.
namespace UnityEngine
{
    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public int fontSize { get; set; }
    }

    // The GUI event being handled; OnGUI is never called here, so it stays null unless the host sets it.
    public partial class Event
    {
        public static Event current { get; set; }
        public bool shift { get; set; }
        public bool isKey { get; set; }
        public KeyCode keyCode { get; set; }
        public bool isMouse { get; set; }
        public int button { get; set; }
    }
}
