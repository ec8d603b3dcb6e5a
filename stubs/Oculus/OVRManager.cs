// Stands in for the Oculus Integration SDK's OVRManager: the headset's foveated rendering level, held as set.
using UnityEngine;

public partial class OVRManager : MonoBehaviour
{
    public enum FixedFoveatedRenderingLevel { Off = 0, Low = 1, Medium = 2, High = 3, HighTop = 4 }

    public static FixedFoveatedRenderingLevel fixedFoveatedRenderingLevel { get; set; }
}
