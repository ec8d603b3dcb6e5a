// Stands in for UnityEngine.EventSystems of the Unity engine (EventSystem). The engine's UI raycast is not rebuilt:
// the host says whether the pointer is over a UI object (isPointerOverUI), as it sets the other device state.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }

    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public bool isPointerOverUI;

        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
        }

        public bool IsPointerOverGameObject() { return isPointerOverUI; }

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
    }
}
