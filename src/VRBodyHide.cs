/*
 * Each frame enables or disables the VR body renderer from LevelHandler.showVRBody and both hand
 * renderers from showVRHands.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRBodyHide : MonoBehaviour
{
    [SerializeField]
    private Renderer LeftHand;

    [SerializeField]
    private Renderer RightHand;

    [SerializeField]
    private Renderer Body;

    void Update()
    {
        if (Body != null)
        {
            // enabled is written only when it differs from the flag; an unassigned renderer is
            // skipped.
            if (LevelHandler.showVRBody && !Body.enabled)
            {
                Body.enabled = true;
            }

            if (!LevelHandler.showVRBody && Body.enabled)
            {
                Body.enabled = false;
            }
        }

        if (RightHand != null)
        {
            // Both hands share one flag, so when both are assigned they are shown or hidden
            // together.
            if (LevelHandler.showVRHands && !RightHand.enabled)
            {
                RightHand.enabled = true;
            }

            if (!LevelHandler.showVRHands && RightHand.enabled)
            {
                RightHand.enabled = false;
            }
        }

        if (LeftHand != null)
        {
            if (LevelHandler.showVRHands && !LeftHand.enabled)
            {
                LeftHand.enabled = true;
            }

            if (!LevelHandler.showVRHands && LeftHand.enabled)
            {
                LeftHand.enabled = false;
            }
        }
    }
}
