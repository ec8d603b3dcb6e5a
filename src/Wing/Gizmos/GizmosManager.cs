using UnityEngine;
using Wing.Utils;
namespace Wing.Gizmos
{
    /// <summary>
    /// Builds each kind of gizmo once, when first asked for, as a child of this object. The handles
    /// are plain boxes: the children of named axis roots, each with a BoxCollider and a
    /// MeshRenderer with a blank material. Sizes are in gizmo units; GizmosBase scales the gizmo
    /// with camera distance.
    /// </summary>
    public class GizmosManager : MonoSingleton<GizmosManager>
    {
        private static readonly string[] AxisNames = { "X", "Y", "Z" };
        private static readonly Vector3[] Axes = { Vector3.right, Vector3.up, Vector3.forward };

        private GizmosMove _move;
        private GizmosScale _scale;
        private GizmosRotate _rotate;

        /// <summary>
        /// Bars along the three axes, and a square in the plane across each axis.
        /// </summary>
        public GizmosMove GetSingleMove()
        {
            if (_move == null)
            {
                var go = CreateGizmo("GizmosMove");
                for (int i = 0; i < 3; ++i)
                {
                    var across = Vector3.one - Axes[i];
                    AddHandle(CreateRoot(go, AxisNames[i]), Axes[i] * 1.1f, Axes[i] * 1.8f + across * 0.2f);
                    AddHandle(CreateRoot(go, "Lock" + AxisNames[i]), across * 0.5f, Axes[i] * 0.02f + across * 0.5f);
                }
                _move = go.AddComponent<GizmosMove>();
            }
            return _move;
        }

        /// <summary>
        /// Bars along the three axes and a cube in the middle for even scaling.
        /// </summary>
        public GizmosScale GetSingleScale()
        {
            if (_scale == null)
            {
                var go = CreateGizmo("GizmosScale");
                for (int i = 0; i < 3; ++i)
                {
                    AddHandle(CreateRoot(go, AxisNames[i]), Axes[i] * 1.1f, Axes[i] * 1.8f + (Vector3.one - Axes[i]) * 0.2f);
                }
                AddHandle(CreateRoot(go, "Center"), Vector3.zero, Vector3.one * 0.4f);
                _scale = go.AddComponent<GizmosScale>();
            }
            return _scale;
        }

        /// <summary>
        /// A square frame of four bars around each axis, and a cube in the middle for free rotation,
        /// hidden until EnableFreeRotate.
        /// </summary>
        public GizmosRotate GetSingleRotate()
        {
            if (_rotate == null)
            {
                var go = CreateGizmo("GizmosRotate");
                for (int i = 0; i < 3; ++i)
                {
                    var root = CreateRoot(go, AxisNames[i]);
                    var b = Axes[(i + 1) % 3];
                    var c = Axes[(i + 2) % 3];
                    for (int s = -1; s <= 1; s += 2)
                    {
                        AddHandle(root, b * s * 1.5f, c * 3f + (Vector3.one - c) * 0.1f);
                        AddHandle(root, c * s * 1.5f, b * 3f + (Vector3.one - b) * 0.1f);
                    }
                }
                var center = CreateRoot(go, "Center");
                AddHandle(center, Vector3.zero, Vector3.one * 0.4f);
                center.gameObject.SetActive(false);
                _rotate = go.AddComponent<GizmosRotate>();
            }
            return _rotate;
        }

        private GameObject CreateGizmo(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform);
            return go;
        }

        private Transform CreateRoot(GameObject gizmo, string name)
        {
            var root = new GameObject(name);
            root.transform.SetParent(gizmo.transform);
            return root.transform;
        }

        private void AddHandle(Transform root, Vector3 center, Vector3 size)
        {
            var handle = new GameObject("Handle");
            handle.tag = "Gizmo";
            handle.transform.SetParent(root);
            handle.transform.localPosition = center;
            var box = handle.AddComponent<BoxCollider>();
            box.size = size;
            handle.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        }
    }
}
