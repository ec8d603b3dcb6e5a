/*
 * Turns one gizmo handle into a mouse target: a left press whose raycast on the Gizmos layer hits
 * this handle latches it, each held frame forwards a drag to the GizmosBase two levels up, and
 * release sends exit and up one frame later.
 */
using System.Collections;
using UnityEngine;
namespace Wing.Gizmos
{
    public class GizmosAxis : MonoBehaviour
    {
        private GizmosBase _coordinate;

        private int m_iLayer;

        // Use this for initialization
        void Start()
        {
            // ConstructAxis adds this component to the children of an axis root under the
            // GizmosBase, which puts the base at the grandparent.
            _coordinate = transform.parent.parent.GetComponent<GizmosBase>();
            m_iLayer = LayerMask.NameToLayer("Gizmos");
            gameObject.layer = m_iLayer;
        }

        private bool mSelected = false;
        // Update is called once per frame
        void Update()
        {
            if (mSelected)
            {
                // The release check comes before the drag, so no drag is sent on the frame the
                // button goes up.
                if (Input.GetMouseButton(0) == false)
                {
                    mSelected = false;
                    StartCoroutine(delayRelease());
                    return;
                }
                _coordinate.OnMouseDrag(gameObject);
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1 << m_iLayer))
                    {
                        if (hit.collider.gameObject == gameObject)
                        {
                            _coordinate.OnMouseEnter(gameObject);
                            _coordinate.OnMouseDown(gameObject);
                            mSelected = true;
                        }
                    }
                }
            }
        }
        private IEnumerator delayRelease()
        {
            yield return new WaitForEndOfFrame();
            _coordinate.OnMouseExit(gameObject);
            _coordinate.OnMouseUp(gameObject);
        }
    }
}
