/*
 * Turns drags on the X, Y, Z and Center handles into scale changes, passes them through the Scale
 * snap setting and raises OnScale with the result; unlike move and rotate, the gizmo itself keeps
 * its size.
 */
using UnityEngine;
using Wing.Utils;
namespace Wing.Gizmos
{
    public class GizmosScale : GizmosBase
    {
        /// <summary>
        /// Raised with the change of scale on each axis, to be added to localScale.
        /// </summary>
        public event System.Action<float, float, float> OnScale;

        /// <summary>
        /// Drag amount that snapping has not yet released; it is cleared at drag end so none of it
        /// carries into the next drag.
        /// </summary>
        private Vector3 _rest;

        protected override void OnInit()
        {
            ConstructAxis("X", EGizmosAxisType.X);
            ConstructAxis("Y", EGizmosAxisType.Y);
            ConstructAxis("Z", EGizmosAxisType.Z);
            ConstructAxis("Center", EGizmosAxisType.CENTER);
        }

        protected override void OnDragDelta(GameObject go, float dx, float dy, float dz)
        {
            var d = SnapFactory.Instance.Get(ESnapType.Scale).Take(ref _rest, new Vector3(dx, dy, dz));
            // d is zero while snapping still holds the whole drag back, so no event is raised
            // then.
            if (d != Vector3.zero && OnScale != null)
            {
                OnScale(d.x, d.y, d.z);
            }
        }

        protected override void OnDragEnd(GameObject go)
        {
            _rest = Vector3.zero;
        }
    }
}
