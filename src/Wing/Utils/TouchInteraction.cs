/*
 * Tracks what the pointer is over and turns short presses into clicks. Each frame, unless the
 * pointer is over UI, it raycasts under the first touch or the mouse, raises object and ElementTag
 * hover events when the hit changes, and fires selection events for clicks. A click uses the
 * object found on the previous frame, because checkClick runs before the new raycast. OnGUI
 * separately records shift, the last key and the mouse button.
 */
using UnityEngine;
using Wing.Utils;

namespace Wing.Utils
{
    public class TouchInteraction : MonoBehaviour
    {
        private Camera m_camera;

        private int m_layerMask;

        private ElementTag m_currentTag;

        private ElementTag m_lastTag;

        private GameObject m_currentGameObject;

        public delegate void InteractionEventHandler(ElementTag tag);

        public event InteractionEventHandler SelectedEvent;

        public event InteractionEventHandler HoverTargetChangedEvent;

        public delegate void InteractionEventHandlerEx(GameObject go);

        public event InteractionEventHandlerEx SelectedGoEvent;

        public event InteractionEventHandlerEx HoverGoTargetChangedEvent;

        /// <summary>
        /// 当前按键
        /// </summary>
        public KeyCode CurrentCode { get; private set; }

        public EMouseButton CurrentMouseCode { get; private set; }

        public bool IsShift { get; private set; }
        public void Set(Camera camera, int layerMask)
        {
            m_camera = camera;
            m_layerMask = layerMask;
        }
        private void Awake()
        {
            m_camera = Camera.main;
            // These defaults hold until Set is called; int.MaxValue sets the bits for layers 0 to
            // 30.
            m_layerMask = int.MaxValue;
        }

        private void OnGUI()
        {
            // Values refresh only while some key or button is held; with nothing held, only
            // IsShift is cleared.
            if (Event.current != null && Input.anyKey)
            {
                IsShift = Event.current.shift;
                if (Event.current.isKey)
                {
                    CurrentCode = Event.current.keyCode;
                }
                if (Event.current.isMouse)
                {
                    CurrentMouseCode = (EMouseButton)Event.current.button;
                }
            }
            else
            {
                IsShift = false;
            }
        }
        bool mMouseDown = false;
        Vector3 mMousePos = Vector3.zero;
        void checkClick()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mMouseDown = true;
                mMousePos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                var delta = Input.mousePosition - mMousePos;
                delta.x = Mathf.Abs(delta.x);
                delta.y = Mathf.Abs(delta.y);
                // A release counts as a click only after a press seen here and with under 2 px of
                // travel on each axis, so drags are not clicks.
                if (mMouseDown && delta.x < 2f && delta.y < 2f)
                {
                    OnClick();
                }
                mMouseDown = false;
            }
        }

        private void Update()
        {
            // Returning here also skips checkClick, so presses and releases over UI are not
            // tracked.
            if (UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;
            checkClick();
            GameObject target = null;
            if (Input.touches.Length != 0)
            {
                target = DetectiveGameObject(Input.touches[0].position);
            }
            else
            {
                target = DetectiveGameObject(Input.mousePosition);
            }

            if (target != m_currentGameObject)
            {
                if(HoverGoTargetChangedEvent != null)
                {
                    HoverGoTargetChangedEvent(target);
                }
                // The tag changes only when the hit object's ElementTag differs, so moving between
                // two untagged objects raises only the object event.
                var newTag = m_currentTag;
                if (target != null)
                {
                    newTag = target.GetComponent<ElementTag>();
                }
                else
                {
                    newTag = null;
                }

                if (newTag != m_currentTag)
                {
                    // m_lastTag keeps the tag hovered before this one; CameraNavigator uses it to
                    // undo a hover highlight.
                    m_lastTag = m_currentTag;
                    m_currentTag = newTag;
                    HoverTargetChangedEvent?.Invoke(newTag);
                }
            }
            m_currentGameObject = target;
        }

        public ElementTag CurrentSelectedTag => m_currentTag;

        public ElementTag LastSelectedTag => m_lastTag;
        public void Destroy()
        {
            Destroy(this);
        }

        private void OnClick()
        {
            if (SelectedGoEvent != null)
            {
                SelectedGoEvent(m_currentGameObject);
            }
            // SelectedGoEvent fires even when nothing is hovered, with a null object;
            // SelectedEvent fires only for a hovered ElementTag.
            if (m_currentTag != null && SelectedEvent != null)
            {
                SelectedEvent(m_currentTag);
            }
        }

        /// <summary>
        /// Both Detective methods cast up to 1000 units against m_layerMask and return null on a
        /// miss.
        /// </summary>
        public GameObject DetectiveGameObject(Vector2 screenPoint)
        {
            RaycastHit hitInfo;
            Ray ray = m_camera.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0));
            if (Physics.Raycast(ray, out hitInfo, 1000, m_layerMask))
            {
                return hitInfo.collider.gameObject;
            } 
            return null;
        }
        public ElementTag DetectiveTag(Vector2 screenPoint)
        {
            RaycastHit hitInfo;
            Ray ray = m_camera.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0));
            if (Physics.Raycast(ray, out hitInfo, 1000, m_layerMask))
            {
                return hitInfo.collider.gameObject.GetComponent<ElementTag>();
            }
            return null;
        }
    }
}
