using UnityEngine;
using Wing.Utils;
namespace Wing.Gizmos
{
    public class GizmosRotate : GizmosBase
    {
        /// <summary>
        /// Raised with Euler degrees in the gizmo's own axes, ready for Transform.Rotate.
        /// </summary>
        public event System.Action<float, float, float> OnRotate;

        private Vector3 _rest;

        private bool _enableFreeRotate;

        /// <summary>
        /// Shows or hides the center handle, which turns about all three axes at once.
        /// </summary>
        public bool EnableFreeRotate
        {
            get { return _enableFreeRotate; }
            set
            {
                _enableFreeRotate = value;
                transform.Find("Center").gameObject.SetActive(value);
            }
        }

        protected override void OnInit()
        {
            ConstructAxis("X", EGizmosAxisType.X);
            ConstructAxis("Y", EGizmosAxisType.Y);
            ConstructAxis("Z", EGizmosAxisType.Z);
            ConstructAxis("Center", EGizmosAxisType.CENTER);
        }

        /// <summary>
        /// Turning does not depend on camera distance: one pixel of drag is one degree.
        /// </summary>
        protected override float ComputeScaleFactor(float d)
        {
            return 50f;
        }

        protected override void OnDragDelta(GameObject go, float dx, float dy, float dz)
        {
            var d = SnapFactory.Instance.Get(ESnapType.Rotate).Take(ref _rest, new Vector3(dx, dy, dz));
            if (d == Vector3.zero)
            {
                return;
            }
            // The gizmo turns along, so its axes stay those of the target.
            transform.Rotate(d);
            if (OnRotate != null)
            {
                OnRotate(d.x, d.y, d.z);
            }
        }

        protected override void OnDragEnd(GameObject go)
        {
            _rest = Vector3.zero;
        }
    }
}
