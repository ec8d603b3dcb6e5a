/*
 * Turns this object to look at a target every frame, either in Update or in LateUpdate depending
 * on m_LateUpdate. When no target is set at Start, the main camera is used. After LookAt, the
 * local Euler angles are adjusted in a fixed order: yaw flip, pitch flip, pitch copied from the
 * target, then the constant offset. The public methods only change these settings, and each change
 * takes effect on the next frame.
 */
using UnityEngine;

/// <summary>
/// Used for making an object face another game object.
/// </summary>
public class FaceTo : MonoBehaviour
{
    [SerializeField]
    private GameObject m_target;
    [SerializeField]
    private bool m_LateUpdate;
    [SerializeField]
    private bool m_FlipYaw;
    [SerializeField]
    private bool m_FlipPitch;
    [SerializeField]
    private bool m_ClonePitch = true;
    [SerializeField]
    private bool m_IgnoreParentRot;
    [SerializeField]
    private Vector3 m_RotationOffset = new Vector3(0, 0, 0);
    // Start is called before the first frame update
    void Start()
    {
        // Camera.main is looked up only here and in targetCamera; a target passed to setTarget
        // later replaces it.
        if(m_target == null)
        {
            m_target = Camera.main.gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only one of Update and LateUpdate acts in a given frame, so the rotation is applied once
        // per frame.
        if(m_target != null && !m_LateUpdate)
        {
            if(m_IgnoreParentRot)
            {
                transform.localEulerAngles = -1 * transform.parent.eulerAngles;
            }
            transform.LookAt(m_target.transform);
            if(m_FlipYaw)
            {
                // Adding 180 to the local yaw makes the object face the opposite way around its
                // vertical axis.
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 180, transform.localEulerAngles.z);
            }

            if(m_FlipPitch)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + 180, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }

            // Runs after the pitch flip, so when it is on (the default), it replaces any flipped
            // pitch with the target's local pitch.
            if(m_ClonePitch)
            {
                transform.localEulerAngles = new Vector3(m_target.transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }

            // The offset is added last, so an offset of (0, 90, 0) turns the result a further 90
            // degrees in yaw after all flips.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + m_RotationOffset.x, transform.localEulerAngles.y + m_RotationOffset.y, transform.localEulerAngles.z + m_RotationOffset.z);
        }
    }

    private void LateUpdate()
    {
        if (m_target != null && m_LateUpdate)
        {
            if(m_IgnoreParentRot)
            {
                transform.localEulerAngles = -1 * transform.parent.eulerAngles;
            }    
            transform.LookAt(m_target.transform);
            if (m_FlipYaw)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 180, transform.localEulerAngles.z);
            }

            if (m_FlipPitch)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + 180, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }

            if (m_ClonePitch)
            {
                transform.localEulerAngles = new Vector3(m_target.transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }

            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + m_RotationOffset.x, transform.localEulerAngles.y + m_RotationOffset.y, transform.localEulerAngles.z + m_RotationOffset.z);
        }
    }

    /// <summary>
    /// Set main camera to target
    /// </summary>
    public void targetCamera()
    {
        m_target = Camera.main.gameObject;
    }

    public void setTarget(GameObject obj)
    {
        m_target = obj;
    }

    /// <summary>
    /// Switches which of Update and LateUpdate does the work; both run the same steps.
    /// </summary>
    public void lateUpdate(bool _tf)
    {
        m_LateUpdate = _tf;
    }

    public void flipYaw(bool _tf)
    {
        m_FlipYaw = _tf;
    }

    public void flipPitch(bool _tf)
    {
        m_FlipPitch = _tf;
    }

    public void copyPitch(bool _tf)
    {
        m_ClonePitch = _tf;
    }

    public void setRotOff(Vector3 offset)
    {
        m_RotationOffset = offset;
    }

    public void ignoreParentRot(bool _tf)
    {
        m_IgnoreParentRot = _tf;
    }
}
