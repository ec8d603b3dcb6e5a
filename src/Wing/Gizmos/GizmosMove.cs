using UnityEngine;
using Wing.Utils;
namespace Wing.Gizmos
{
    public class GizmosMove : GizmosBase
    {
        /// <summary>
        /// Raised with the move in the gizmo's own axes, ready for Transform.Translate.
        /// </summary>
        public event System.Action<float, float, float> OnMove;

        private Vector3 _rest;

        protected override void OnInit()
        {
            ConstructAxis("X", EGizmosAxisType.X);
            ConstructAxis("Y", EGizmosAxisType.Y);
            ConstructAxis("Z", EGizmosAxisType.Z);
            ConstructAxis("LockX", EGizmosAxisType.LockX);
            ConstructAxis("LockY", EGizmosAxisType.LockY);
            ConstructAxis("LockZ", EGizmosAxisType.LockZ);
        }

        protected override void OnDragDelta(GameObject go, float dx, float dy, float dz)
        {
            var d = SnapFactory.Instance.Get(ESnapType.Move).Take(ref _rest, new Vector3(dx, dy, dz));
            if (d == Vector3.zero)
            {
                return;
            }
            // The gizmo goes along, so the handles stay on the target.
            transform.Translate(d.x, d.y, d.z);
            if (OnMove != null)
            {
                OnMove(d.x, d.y, d.z);
            }
        }

        protected override void OnDragEnd(GameObject go)
        {
            _rest = Vector3.zero;
        }
    }
}
