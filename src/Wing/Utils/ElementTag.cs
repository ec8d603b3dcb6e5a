using UnityEngine;
namespace Wing.Utils
{
    /// <summary>
    /// Marks a pickable element; TouchInteraction hands it on, and its ID tells which one it is.
    /// </summary>
    public class ElementTag : MonoBehaviour
    {
        public string ID;
    }
}
