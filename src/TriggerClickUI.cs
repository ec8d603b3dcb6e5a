/*
 * Turns clicks into script calls: desktop mouse buttons cast a ray from the camera through the
 * cursor, and VR index triggers cast a one-unit ray from the matching hand anchor. The object hit,
 * or failing that its direct parent, is checked for a RunLUA component, whose TriggerClick
 * receives a code naming the input: 0 left, 3 right, 4 middle mouse, 2 right trigger, 1 left
 * trigger. LevelHandler.WasVR picks which path is live each frame.
 */
using UnityEngine;

public class TriggerClickUI : MonoBehaviour
{
    [SerializeField]
    private Camera mainCam;

    /// <summary>
    /// Whether each trigger was held last frame, so a click fires only on the frame the trigger
    /// crosses the threshold, not while it is held.
    /// </summary>
    private bool wasRT = false;
    private bool wasLT = false;

    // Update is called once per frame
    void Update()
    { 
        // Mouse clicks are ignored while the level runs in VR mode.
        if (Input.GetMouseButtonDown(0) && !LevelHandler.WasVR)
        { // if left button pressed...
            
            RaycastHit hit;

            // Falls back to Camera.main when no camera was assigned or set through SetCamera.
            if (mainCam == null)
            {
                mainCam = Camera.main;
            }

            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit))
            {
                GameObject obj = hit.transform.gameObject;
                RunLUA rl = obj.GetComponent<RunLUA>();
                // Only one level up is searched, so a script on a grandparent is not reached.
                if (rl == null && obj.transform.parent != null)
                {
                    rl = obj.transform.parent.GetComponent<RunLUA>();
                }

                if (rl != null)
                {
                    // Any exception thrown by the script's click handler is discarded so the
                    // remaining input checks in this frame still run.
                    try
                    {
                        rl.TriggerClick(0);
                    }
                    catch
                    {
                    }
                }
            }
        }

        if (Input.GetMouseButtonDown(1) && !LevelHandler.WasVR)
        { // if right button pressed...
            
            RaycastHit hit;

            if (mainCam == null)
            {
                mainCam = Camera.main;
            }

            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit))
            {
                GameObject obj = hit.transform.gameObject;
                RunLUA rl = obj.GetComponent<RunLUA>();
                if (rl == null && obj.transform.parent != null)
                {
                    rl = obj.transform.parent.GetComponent<RunLUA>();
                }

                if (rl != null)
                {
                    try
                    {
                        rl.TriggerClick(3);
                    }
                    catch
                    {
                    }
                }
            }
        }


        if (Input.GetMouseButtonDown(2) && !LevelHandler.WasVR)
        { // if middle button pressed...
            
            RaycastHit hit;

            if (mainCam == null)
            {
                mainCam = Camera.main;
            }

            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit))
            {
                GameObject obj = hit.transform.gameObject;
                RunLUA rl = obj.GetComponent<RunLUA>();
                if (rl == null && obj.transform.parent != null)
                {
                    rl = obj.transform.parent.GetComponent<RunLUA>();
                }

                if (rl != null)
                {
                    try
                    {
                        rl.TriggerClick(4);
                    }
                    catch
                    {
                    }
                }
            }
        }

        // Set only on the press frame of each trigger; the held state is tracked every frame even
        // on desktop, so it stays current when WasVR switches.
        bool triggerRT = false;
        bool triggerLT = false;

        // A trigger counts as pressed above half travel; e.g. a value of 0.7 sets triggerRT once,
        // then wasRT keeps it false until the value drops to 0.5 or below.
        if (OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.Active) > 0.5f)
        {
            if (wasRT == false)
            {
                triggerRT = true;
            }
            wasRT = true;
        }
        else
        {
            wasRT = false;
        }

        if (OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger, OVRInput.Controller.Active) > 0.5f)
        {
            if (wasLT == false)
            {
                triggerLT = true;
            }
            wasLT = true;
        }
        else
        {
            wasLT = false;
        }

        //RT
        if (LevelHandler.WasVR && triggerRT)
        {
            // The hand is looked up by tag on each press, so a hand anchor that appears later is
            // still found.
            GameObject rightHandAnchor = GameObject.FindWithTag("VR_Hand_Right");

            RaycastHit hit;

            if (rightHandAnchor != null)
            {
                // The ray reaches one unit from the hand along its forward axis, so only objects
                // within that reach are clicked.
                if (Physics.Raycast(rightHandAnchor.transform.position, rightHandAnchor.transform.forward, out hit, 1.0f))
                {
                    GameObject obj = hit.transform.gameObject;
                    // A hit on the anchor object itself is ignored, and no further object is
                    // looked for along the ray.
                    if (obj.GetInstanceID() != rightHandAnchor.GetInstanceID())
                    {
                        RunLUA rl = obj.GetComponent<RunLUA>();
                        if (rl == null && rightHandAnchor != null && obj.transform.parent != null)
                        {
                            rl = obj.transform.parent.GetComponent<RunLUA>();
                        }

                        if (rl != null)
                        {
                            try
                            {
                                rl.TriggerClick(2);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        //LT
        if (LevelHandler.WasVR && triggerLT)
        {
            GameObject leftHandAnchor = GameObject.FindWithTag("VR_Hand_Left");

            RaycastHit hit;

            if (leftHandAnchor != null)
            {
                // Same one-unit reach test as the right hand, with code 1 for the left trigger.
                if (Physics.Raycast(leftHandAnchor.transform.position, leftHandAnchor.transform.forward, out hit, 1.0f))
                {
                    GameObject obj = hit.transform.gameObject;
                    if (obj.GetInstanceID() != leftHandAnchor.GetInstanceID())
                    {
                        RunLUA rl = obj.GetComponent<RunLUA>();
                        if (rl == null && leftHandAnchor != null && obj.transform.parent != null)
                        {
                            rl = obj.transform.parent.GetComponent<RunLUA>();
                        }

                        if (rl != null)
                        {
                            try
                            {
                                rl.TriggerClick(1);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overrides the ray camera; passing null makes the next mouse click fall back to Camera.main
    /// again.
    /// </summary>
    public void SetCamera(Camera cam)
    {
        mainCam = cam;
    }
}
