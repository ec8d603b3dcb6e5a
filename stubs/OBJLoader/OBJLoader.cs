// Stands in for Dummiesman's Runtime OBJ Importer (Dummiesman.OBJLoader.Load(path)): a small OBJ reader of v, vt, vn,
// f (polygons fanned into triangles; v, v/vt, v//vn, v/vt/vn; negative indices) and o/g. It returns a GameObject named
// after the file with one child per object/group that has faces, each with a MeshFilter, a MeshRenderer and its Mesh.
// OBJ's right-handed axes are mirrored on X (and the winding turned) into the engine's left-handed ones. Materials are not read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Dummiesman
{
    public class OBJLoader
    {
        class Group
        {
            public string name;
            public List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
            public List<int> triangles = new List<int>();
            public Dictionary<string, int> corners = new Dictionary<string, int>();
            public bool hasNormals = true;
            public Group(string name) { this.name = name == "" ? "default" : name; }
        }

        public GameObject Load(string path)
        {
            List<Vector3> v = new List<Vector3>(), vn = new List<Vector3>();
            List<Vector2> vt = new List<Vector2>();
            GameObject root = new GameObject(Path.GetFileNameWithoutExtension(path));
            Group g = null;
            foreach (string line in File.ReadLines(path))
            {
                string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                switch (p[0])
                {
                    case "v": v.Add(new Vector3(-ParseFloat(p[1]), ParseFloat(p[2]), ParseFloat(p[3]))); break;
                    case "vn": vn.Add(new Vector3(-ParseFloat(p[1]), ParseFloat(p[2]), ParseFloat(p[3]))); break;
                    case "vt": vt.Add(new Vector2(ParseFloat(p[1]), p.Length > 2 ? ParseFloat(p[2]) : 0f)); break;
                    case "o":
                    case "g": Finish(g, root); g = new Group(string.Join(" ", p, 1, p.Length - 1)); break;
                    case "f":
                        if (g == null) g = new Group("");
                        int[] c = new int[p.Length - 1];
                        for (int i = 0; i < c.Length; i++) c[i] = Corner(g, p[i + 1], v, vt, vn);
                        for (int i = 2; i < c.Length; i++) g.triangles.AddRange(new[] { c[0], c[i], c[i - 1] });
                        break;
                }
            }
            Finish(g, root);
            return root;
        }

        static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // OBJ indices count from 1; negative ones count back from the end of the list read so far.
        static int Index(string s, int count) { int i = int.Parse(s, CultureInfo.InvariantCulture); return i < 0 ? count + i : i - 1; }

        static int Corner(Group g, string token, List<Vector3> v, List<Vector2> vt, List<Vector3> vn)
        {
            string[] ids = token.Split('/');
            int vi = Index(ids[0], v.Count);
            int ti = ids.Length > 1 && ids[1] != "" ? Index(ids[1], vt.Count) : -1;
            int ni = ids.Length > 2 && ids[2] != "" ? Index(ids[2], vn.Count) : -1;
            string key = vi + "/" + ti + "/" + ni;
            if (g.corners.TryGetValue(key, out int index)) return index;
            g.vertices.Add(v[vi]);
            g.normals.Add(ni >= 0 ? vn[ni] : Vector3.zero);
            g.hasNormals &= ni >= 0;
            g.corners[key] = g.vertices.Count - 1;
            return g.vertices.Count - 1;
        }

        static void Finish(Group g, GameObject root)
        {
            if (g == null || g.triangles.Count == 0) return;
            GameObject go = new GameObject(g.name);
            go.transform.SetParent(root.transform, false);
            Mesh mesh = new Mesh();
            mesh.name = g.name;
            mesh.vertices = g.vertices.ToArray();
            mesh.triangles = g.triangles.ToArray();
            if (g.hasNormals) mesh.normals = g.normals.ToArray();
            else mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
        }
    }
}
