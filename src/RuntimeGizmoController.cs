using UnityEngine;
using Wing.Gizmos;
using Wing.Utils;

/// <summary>
/// Drives the shared move, rotate and scale gizmos for one target object at a time; the gizmo
/// instances come from GizmosManager singletons, so only one handle set is visible at once.
/// </summary>
public class RuntimeGizmoController : MonoBehaviour
{
    public GameObject Target;
    private GameObject mCurrentGizmos;
    private EGizmosType mGizmosType;
    private bool mMoveInitialized;
    private bool mScaleInitialized;
    private bool mRotateInitialized;
    private System.Action mUnsubscribe;

    void Update()
    {
        // Clearing or destroying the target hides the gizmo, unless another controller has shown it
        // since, but keeps the reference, so the next SetGizmos can deactivate it again.
        if (Target == null && mCurrentGizmos != null && mCurrentGizmos.GetComponent<GizmosBase>().ShownBy == this)
        {
            mCurrentGizmos.SetActive(false);
        }
    }

    /// <summary>
    /// A null argument leaves the current target unchanged rather than clearing it; use clearTarget
    /// for that.
    /// </summary>
    public void setTarget(GameObject obj = null)
    {
        if (obj != null)
        {
            Target = obj;
        }
    }

    public void clearTarget()
    {
        Target = null; 
    }

    /// <summary>
    /// With no argument this reuses the current target; nothing happens if there is none.
    /// </summary>
    public void moveObj(GameObject obj = null)
    {
        if (obj != null)
        {
            Target = obj;
        }
        if (Target != null)
        {
            SetGizmos(EGizmosType.Move);
        }
    }

    public void rotObj (GameObject obj = null)
    {
        if (obj != null)
        {
            Target = obj;
        }
        if (Target != null)
        {
            SetGizmos(EGizmosType.Rotate);
        }
    }

    public void scaleObj(GameObject obj = null)
    {
        if (obj != null)
        {
            Target = obj;
        }
        if (Target != null)
        {
            SetGizmos(EGizmosType.Scale);
        }   
    }

    void SetGizmos(EGizmosType gtype)
    {
        // Hide the previous gizmo first, because switching type returns a different singleton that
        // would otherwise stay visible; one that another controller has shown since stays.
        if (mCurrentGizmos != null && mCurrentGizmos.GetComponent<GizmosBase>().ShownBy == this)
        {
            mCurrentGizmos.SetActive(false);
        }

        switch (gtype)
        {
            case EGizmosType.Move:
                mCurrentGizmos = SetMove();
                break;
            case EGizmosType.Scale:
                mCurrentGizmos = SetScale();
                break;
            case EGizmosType.Rotate:
                mCurrentGizmos = SetRotate();
                break;
        }

        // The gizmo is snapped to the target only when shown; it does not follow the target
        // afterwards.
        if (mCurrentGizmos != null)
        {
            mCurrentGizmos.transform.position = Target.transform.position;
            mCurrentGizmos.transform.rotation = Target.transform.rotation;
            mCurrentGizmos.SetActive(true);
            mCurrentGizmos.GetComponent<GizmosBase>().ShownBy = this;
        }
    }

    void OnDestroy()
    {
        // The gizmos are shared and outlive this controller, so its handlers leave with it.
        if (mUnsubscribe != null)
        {
            mUnsubscribe();
        }
    }

    GameObject SetMove()
    {
        GizmosMove gizmo = GizmosManager.Instance.GetSingleMove();

        // The gizmo is a shared singleton, so the handler is subscribed once per controller; it
        // reads Target when it fires, and a second subscription would apply each drag twice. Only
        // the controller that showed the gizmo last moves its target.
        if (!mMoveInitialized)
        {
            System.Action<float, float, float> onMove = (dx, dy, dz) =>
            {
                if (gizmo.ShownBy == this)
                {
                    Target.transform.Translate(dx, dy, dz);
                }
            };
            gizmo.OnMove += onMove;
            mUnsubscribe += () => gizmo.OnMove -= onMove;
            mMoveInitialized = true;
        }

        return gizmo.gameObject;
    }

    GameObject SetScale()
    {
        GizmosScale gizmo = GizmosManager.Instance.GetSingleScale();

        if (!mScaleInitialized)
        {   
            System.Action<float, float, float> onScale = (dx, dy, dz) =>
            {
                // Deltas are added to localScale, so a drag can push an axis to zero or below.
                if (gizmo.ShownBy == this)
                {
                    Target.transform.localScale += new Vector3(dx, dy, dz);
                }
            };
            gizmo.OnScale += onScale;
            mUnsubscribe += () => gizmo.OnScale -= onScale;
            mScaleInitialized = true;
        }

        return gizmo.gameObject;
    }

    GameObject SetRotate()
    {
        GizmosRotate gizmo = GizmosManager.Instance.GetSingleRotate();

        // Set on every call, not only the first, in case another user of the shared gizmo turned
        // free rotation off.
        gizmo.EnableFreeRotate = true;

        if (!mRotateInitialized)
        {
            System.Action<float, float, float> onRotate = (dx, dy, dz) =>
            {
                if (gizmo.ShownBy == this)
                {
                    Target.transform.Rotate(new Vector3(dx, dy, dz));    
                }
            };
            gizmo.OnRotate += onRotate;
            mUnsubscribe += () => gizmo.OnRotate -= onRotate;
            mRotateInitialized = true;
        }

        return gizmo.gameObject;
    }
}
