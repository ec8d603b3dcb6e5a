/*
 * Lets one VR hand grab a RunLUA object with the grip trigger while LevelHandler.defaultVRGrab is
 * on. While the grip is open, trigger and collision events record the touched RunLUA in
 * lastTouched. Update reads the hand trigger and sets m_VRHand on that object to 1 for the left
 * hand or 2 for the right when the grip closes, and back to 0 when it opens.
 */
using UnityEngine;

public class DefaultGrab : MonoBehaviour
{
    [SerializeField]
    private bool leftHand = true;
    private bool gripDown;
    private bool grabbedobj;
    private RunLUA lastTouched;

    // Update is called once per frame
    void Update()
    {
        if (LevelHandler.defaultVRGrab)
        {
            float axis;
            if (leftHand)
            {
                axis = Mathf.Abs(OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger));
            }
            else
            {
                axis = Mathf.Abs(OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger));
            }

            // This check runs before gripDown is set below, so a grab only happens on the frame
            // the grip first passes 0.1; closing the grip first and touching an object later does
            // not grab it.
            if (lastTouched != null && gripDown == false && grabbedobj == false && axis > 0.1f)
            {
                if (leftHand)
                {
                    lastTouched.m_VRHand = 1;
                }
                else
                {
                    lastTouched.m_VRHand = 2;
                }
                grabbedobj = true;
            }

            if (gripDown == false && axis > 0.1f)
            {
                gripDown = true;
            }

            // A trigger value of exactly 0.1 neither presses nor releases the grip.
            if (gripDown == true && axis < 0.1f)
            {
                if (lastTouched != null && grabbedobj == true)
                {
                    lastTouched.m_VRHand = 0;
                    lastTouched = null;
                }
                grabbedobj = false;
                gripDown = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (LevelHandler.defaultVRGrab)
        {
            if (!gripDown && !grabbedobj)
            {
                FindRunLUA(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LevelHandler.defaultVRGrab)
        {
            // While an object is held, losing contact with it does not drop the reference.
            if (!grabbedobj)
            {
                lastTouched = null;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (LevelHandler.defaultVRGrab)
        {
            if (!gripDown && !grabbedobj)
            {
                FindRunLUA(collision.gameObject);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (LevelHandler.defaultVRGrab)
        {
            if (!grabbedobj)
            {
                lastTouched = null;
            }
        }
    }

    /// <summary>
    /// Looks for RunLUA on the object itself, then through a PointToRunLua link, then on the direct
    /// parent; the parent is not checked when a PointToRunLua is found, and if nothing matches,
    /// lastTouched keeps its previous value.
    /// </summary>
    private void FindRunLUA(GameObject obj)
    {
        RunLUA script = obj.GetComponent<RunLUA>();
        if(script == null)
        {
            PointToRunLua points = obj.GetComponent<PointToRunLua>();
            if(points != null)
            {
                lastTouched = points.myRunLua;
            }
            else if(obj.transform.parent != null)
            {
                script = obj.transform.parent.gameObject.GetComponent<RunLUA>();
                if (script != null)
                {
                    lastTouched = script;

                }
            }
        }
        else
        {
            lastTouched = script;
        }
    }

    
}
