/*
 * Base for transform gizmos: subclasses call ConstructAxis in OnInit to register handle meshes by
 * axis type. GizmosAxis handles report enter, down, drag and up, and the base turns screen-space
 * mouse motion into per-axis deltas passed to OnDragDelta. Update rescales the gizmo with camera
 * distance so it keeps a steady on-screen size, and the same distance scales the drag deltas.
 * Highlighting works per handle group, so all siblings under one axis root light up together.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Wing.Gizmos
{
    public class GizmosBase : MonoBehaviour
    {
        //放大缩小问题
        public float scale = 1f;

        private float _distanceFactor = 1f;
        // Use this for initialization
        void Start()
        {
            // Starts at zero scale; Update then sets the real size from the camera distance.
            transform.localScale = Vector3.zero;
            OnInit();
        }

        protected void ConstructAxis(string axisRoot, EGizmosAxisType type)
        {
            // axisRoot must name a direct child; each of its children becomes a handle with a
            // GizmosAxis and an _axisMap entry, which ChangeColor and OnMouseDrag look up later.
            Transform root = transform.Find(axisRoot);
            for (int i = 0; i < root.childCount; ++i)
            {
                var child = root.GetChild(i).gameObject;
                child.AddComponent<GizmosAxis>();
                var meshRenderer = child.GetComponent<MeshRenderer>();
                SetColor(meshRenderer.material, type, false);
                _axisMap[child] = type;
            }
        }

        private void SetColor(Material mat, EGizmosAxisType type, bool highlight)
        {
            // Unhighlighted handles are half transparent in their axis color, each Lock type
            // shares its axis's color, and any other type is opaque white; highlighted handles are
            // opaque yellow.
            if (highlight == false)
            {
                float c = 1;
                if (type == EGizmosAxisType.X)
                {
                    mat.color = new Color(c, 0, 0, 0.5f);
                }
                else if (type == EGizmosAxisType.Y)
                {
                    mat.color = new Color(0, c, 0, 0.5f);
                }
                else if (type == EGizmosAxisType.Z)
                {
                    mat.color = new Color(0, 0, c, 0.5f);
                }
                else if (type == EGizmosAxisType.LockX)
                {
                    mat.color = new Color(c, 0, 0, 0.5f);
                }
                else if (type == EGizmosAxisType.LockY)
                {
                    mat.color = new Color(0, c, 0, 0.5f);
                }
                else if (type == EGizmosAxisType.LockZ)
                {
                    mat.color = new Color(0, 0, c, 0.5f);
                }
                else
                {
                    mat.color = new Color(c, c, c, 1);
                }
            }
            else
            {
                mat.color = new Color(1, 1, 0, 1);
            }
        }
        // Update is called once per frame
        void Update()
        {
            Vector3 delta = transform.position - Camera.main.transform.position;
            // Example: 20 units from the camera with scale 1 gives local scale 1 and a drag factor
            // of 1.4.
            var distance = delta.magnitude * scale * 0.05f;
            _distanceFactor = ComputeScaleFactor(distance);
            transform.localScale = new Vector3(distance, distance, distance);
        }
        protected virtual float ComputeScaleFactor(float d)
        {
            return d * 1.4f;
        }
        public GameObject _lastSelected;
        private void ChangeColor(GameObject go, bool highlight)
        {
            var parent = go.transform.parent;
            // Recolors every sibling under go's axis root, each with its own type, so every
            // sibling must be in _axisMap.
            for (int i = 0; i < parent.childCount; ++i)
            {
                var child = parent.GetChild(i).gameObject;
                var meshRenderer = child.GetComponent<MeshRenderer>();
                var type = _axisMap[child];
                SetColor(meshRenderer.material, type, highlight);
            }
        }

        public event System.Action<EGizmosAxisType> AxisSelectedEvent;
        /// <summary>
        /// The RuntimeGizmoController that showed this shared gizmo last; only it follows the drags
        /// and hides the gizmo.
        /// </summary>
        public Object ShownBy;
        public void OnMouseEnter(GameObject go)
        {
            if (_lastSelected != null)
            {
                ChangeColor(_lastSelected, false);
            }
            ChangeColor(go, true);
            _lastSelected = go;
            // GizmosAxis calls this and then OnMouseDown, so one press raises AxisSelectedEvent
            // twice.
            OnAxisSelected(_axisMap[go]);
        }

        public void OnMouseExit(GameObject go)
        {
        }

        Vector3 _lastMousePt;
        public void OnMouseDown(GameObject go)
        {
            // Drag deltas are measured from this point, and OnMouseDrag advances it after each
            // move.
            _lastMousePt = Input.mousePosition;
            OnAxisSelected(_axisMap[go]);
        }

        public void OnMouseUp(GameObject go)
        {
            OnDragEnd(go);
            dirty = false;
        }

        protected Dictionary<GameObject, EGizmosAxisType> _axisMap = new Dictionary<GameObject, EGizmosAxisType>();

        private bool dirty = false;
        public void OnMouseDrag(GameObject go)
        {
            Vector3 mousePt = Input.mousePosition;
            Vector3 mouseDelta = mousePt - _lastMousePt;
            // When the mouse did not move, nothing moves and the start point is kept.
            if (mouseDelta.x == 0 && mouseDelta.y == 0)
            {
                return;
            }
            dirty = true;
            var type = _axisMap[go];
            float dx = 0, dy = 0, dz = 0;
            float sensitivity = 0.02f;
            var from = transform.position;
            var coreScreenPt = Camera.main.WorldToScreenPoint(from);
            coreScreenPt.z = 0;
            if (type != EGizmosAxisType.CENTER)
            {
                // Each local axis is projected two units out to screen space, and the mouse delta
                // dotted with that unit screen direction, times 0.02, is the move along it.
                // Example: if right projects straight to the right and the mouse moves 50 px
                // right, dx is 1.0 before masking.
                var screenPt = Camera.main.WorldToScreenPoint(from + transform.right * 2);
                screenPt.z = 0;
                var screenDir = screenPt - coreScreenPt;
                screenDir.Normalize();
                dx = (screenDir.x * mouseDelta.x + screenDir.y * mouseDelta.y) * sensitivity;

                screenPt = Camera.main.WorldToScreenPoint(from + transform.up * 2);
                screenPt.z = 0;
                screenDir = screenPt - coreScreenPt;
                screenDir.Normalize();
                dy = (screenDir.x * mouseDelta.x + screenDir.y * mouseDelta.y) * sensitivity;

                screenPt = Camera.main.WorldToScreenPoint(from + transform.forward * 2);
                screenPt.z = 0;
                screenDir = screenPt - coreScreenPt;
                screenDir.Normalize();
                dz = (screenDir.x * mouseDelta.x + screenDir.y * mouseDelta.y) * sensitivity;
            }
            else
            {
                // The center handle uses the normalized screen diagonal (1,1): a move of (10,10)
                // px gives about 0.28 on all three axes.
                var screenPt = coreScreenPt + Vector3.one;
                screenPt.z = 0;
                var screenDir = screenPt - coreScreenPt;
                screenDir.Normalize();
                var value = (screenDir.x * mouseDelta.x + screenDir.y * mouseDelta.y) * sensitivity;
                dz = value;
                dy = value;
                dx = value;
            }
            var mod = Vector3.zero;

            // Single-axis handles keep one delta, Lock handles keep the other two so the move
            // stays in a plane, and CENTER keeps all three.
            switch (type)
            {
                case EGizmosAxisType.X: mod.x = 1; break;
                case EGizmosAxisType.Y: mod.y = 1; break;
                case EGizmosAxisType.Z: mod.z = 1; break;
                case EGizmosAxisType.LockX: mod.y = 1; mod.z = 1; break;
                case EGizmosAxisType.LockY: mod.x = 1; mod.z = 1; break;
                case EGizmosAxisType.LockZ: mod.x = 1; mod.y = 1; break;
                case EGizmosAxisType.CENTER: mod.x = 1; mod.y = 1; mod.z = 1; break;
            }
            // _distanceFactor from the last Update scales the move, so a farther, larger gizmo
            // moves farther per pixel.
            dx = dx * mod.x * _distanceFactor;
            dy = dy * mod.y * _distanceFactor;
            dz = dz * mod.z * _distanceFactor;

            OnDragDelta(go, dx, dy, dz);
            _lastMousePt = mousePt;
        }
        protected virtual void OnInit()
        {

        }

        /// <summary>
        /// Receives the masked, scaled deltas in the gizmo's local axis frame; the base does
        /// nothing with them.
        /// </summary>
        protected virtual void OnDragDelta(GameObject go, float dx, float dy, float dz)
        {

        }


        protected virtual void OnDragEnd(GameObject go)
        {
        }
        protected virtual void OnAxisSelected(EGizmosAxisType type)
        {
            if(AxisSelectedEvent != null)
            {
                AxisSelectedEvent(type);
            }
        }
    }
}
