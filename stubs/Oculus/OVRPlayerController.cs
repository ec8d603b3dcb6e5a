// Stands in for the Oculus Integration SDK's OVRPlayerController (with this project's flipHands): the VR player's turning and
// handedness settings, held as set; the player is not moved.
using UnityEngine;

public partial class OVRPlayerController : MonoBehaviour
{
    public bool EnableRotation = true;
    public bool SnapRotation = true;
    public bool flipHands;
}
