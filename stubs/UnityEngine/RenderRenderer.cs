// Stands in for part of the Unity engine: renderers (mesh, skinned, sprite, line, trail) and the
// Rendering enums. Data holders: values read back as set (isVisible looks at the cameras); nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public partial class Renderer : Component
    {
        // Never changed in place, so a copied component does not share writes with its original.
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        // Seen while enabled on an active object with its mesh's centre (else its position) in front of an enabled
        // camera and inside that camera's viewport.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                MeshFilter mf = GetComponent<MeshFilter>();
                Vector3 centre = transform.TransformPoint(mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.center : Vector3.zero);
                foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                {
                    Vector3 p = cam.WorldToScreenPoint(centre);
                    Rect r = cam.pixelRect;
                    if (cam.enabled && p.z > 0f && p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height) return true;
                }
                return false;
            }
        }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                m[0] = value;
                m_Materials = m;
            }
        }

        // Materials not yet made for this renderer are copied on first access; the copies are kept.
        public Material[] materials
        {
            get
            {
                Material[] m = (Material[])m_Materials.Clone();
                for (int i = 0; i < m.Length; i++)
                {
                    if (m[i] != null && !ReferenceEquals(m[i].m_Owner, this))
                    {
                        Material copy = new Material(m[i]);
                        copy.name = m[i].name + " (Instance)";
                        copy.m_Owner = this;
                        m[i] = copy;
                    }
                }
                m_Materials = m;
                return (Material[])m.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                return materials[0];
            }
            set { sharedMaterial = value; }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer { }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

    public partial class LineRenderer : Renderer
    {
        // Replaced on every write, never changed in place.
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                Vector3[] p = new Vector3[value];
                System.Array.Copy(m_Positions, p, System.Math.Min(value, m_Positions.Length));
                m_Positions = p;
            }
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        // Writes the first positionCount points; an array that is longer is cut.
        public void SetPositions(Vector3[] positions)
        {
            Vector3[] p = (Vector3[])m_Positions.Clone();
            System.Array.Copy(positions, p, System.Math.Min(p.Length, positions.Length));
            m_Positions = p;
        }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public LineTextureMode textureMode { get; set; }
    }
}
