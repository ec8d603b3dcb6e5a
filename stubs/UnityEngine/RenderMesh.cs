// Stands in for part of the Unity engine: meshes and mesh filters. Data holders (vertices,
// normals, triangles per sub-mesh, bounds); nothing is drawn.
namespace UnityEngine
{
    public partial class Mesh : Object
    {
        // The arrays are replaced on every write, never changed in place, so copies may share them.
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        int[][] m_SubMeshes = { new int[0] };
        internal MeshFilter m_Owner;

        public Bounds bounds { get; set; }
        public int vertexCount { get { return m_Vertices.Length; } }

        // Setting the vertices recalculates the bounds.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        // All sub-meshes one after another; setting them leaves a single sub-mesh.
        public int[] triangles
        {
            get
            {
                System.Collections.Generic.List<int> all = new System.Collections.Generic.List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            set { m_SubMeshes = new int[][] { (int[])value.Clone() }; }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set
            {
                int[][] s = new int[value][];
                for (int i = 0; i < value; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
                m_SubMeshes = s;
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            int[][] s = (int[][])m_SubMeshes.Clone();
            s[submesh] = (int[])triangles.Clone();
            m_SubMeshes = s;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalised sum of the (area-weighted) normals of the triangles using it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] t in m_SubMeshes)
            {
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = m_Vertices[t[i]], b = m_Vertices[t[i + 1]], c = m_Vertices[t[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[t[i]] += face;
                    n[t[i + 1]] += face;
                    n[t[i + 2]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal Mesh Copy(string copyName)
        {
            Mesh m = new Mesh();
            m.name = copyName;
            m.m_Vertices = m_Vertices;
            m.m_Normals = m_Normals;
            m.m_SubMeshes = m_SubMeshes;
            m.bounds = bounds;
            return m;
        }
    }

    public partial class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // A mesh not yet made for this filter is copied on first access; with none, a new empty one is made.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_Owner = this };
                else if (!ReferenceEquals(m_Mesh.m_Owner, this))
                {
                    m_Mesh = m_Mesh.Copy(m_Mesh.name + " Instance");
                    m_Mesh.m_Owner = this;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
