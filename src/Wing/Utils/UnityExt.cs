/*
 * Extension helpers for reading a GameObject's mesh and resizing a RectTransform.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Wing.Utils
{
    public static class UnityExt
    {
        public static Mesh GetMesh(this GameObject go)
        {
            var filter = go.GetComponent<MeshFilter>();
            if (filter == null)
            {
                return null;
            }
            return filter.mesh;
        }

        public static void SetRectTransformSize(this RectTransform trans, Vector2 newSize)
        {
            Vector2 oldSize = trans.rect.size;
            Vector2 deltaSize = newSize - oldSize;
            // Splits the size change by pivot so the pivot stays put: with pivot 0.5, growing 100
            // wider moves offsetMin.x by -50 and offsetMax.x by +50.
            trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
            trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
        }
    }
}
