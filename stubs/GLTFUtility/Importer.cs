// Stands in for Siccity.GLTFUtility (Importer.LoadFromFile): reads the glTF JSON (.gltf, or the JSON chunk of a .glb)
// and builds one GameObject per node of the scene (name, translation/rotation/scale or matrix, children), with a
// MeshFilter (empty Mesh named as the glTF mesh) and a MeshRenderer with a plain material of its own on nodes that
// have a mesh. glTF's right-handed axes are mirrored on X into the engine's left-handed ones. Geometry, the glTF
// materials and animation are not read.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Siccity.GLTFUtility
{
    public class ImportSettings { }

    public static class Importer
    {
        public static GameObject LoadFromFile(string filepath, ImportSettings importSettings = null)
        {
            byte[] bytes = File.ReadAllBytes(filepath);
            Stream json = new MemoryStream(bytes);
            // A .glb: 12-byte header ("glTF"), then the first chunk (length, type "JSON", data) holds the JSON.
            if (bytes.Length >= 20 && BitConverter.ToUInt32(bytes, 0) == 0x46546C67)
                json = new MemoryStream(bytes, 20, BitConverter.ToInt32(bytes, 12));
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement gltf = doc.RootElement;
                GameObject root = new GameObject(Path.GetFileNameWithoutExtension(filepath));
                if (!gltf.TryGetProperty("nodes", out JsonElement nodes)) return root;
                Mesh[] meshes = new Mesh[gltf.TryGetProperty("meshes", out JsonElement m) ? m.GetArrayLength() : 0];
                if (gltf.TryGetProperty("scenes", out JsonElement scenes))
                {
                    int scene = gltf.TryGetProperty("scene", out JsonElement s) ? s.GetInt32() : 0;
                    if (scenes[scene].TryGetProperty("nodes", out JsonElement roots))
                        foreach (JsonElement r in roots.EnumerateArray()) Build(gltf, r.GetInt32(), root.transform, meshes);
                }
                else
                {
                    bool[] isChild = new bool[nodes.GetArrayLength()];
                    foreach (JsonElement n in nodes.EnumerateArray())
                        if (n.TryGetProperty("children", out JsonElement c))
                            foreach (JsonElement i in c.EnumerateArray()) isChild[i.GetInt32()] = true;
                    for (int i = 0; i < isChild.Length; i++)
                        if (!isChild[i]) Build(gltf, i, root.transform, meshes);
                }
                return root;
            }
        }

        static void Build(JsonElement gltf, int index, Transform parent, Mesh[] meshes)
        {
            JsonElement node = gltf.GetProperty("nodes")[index];
            GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement name) ? name.GetString() : "Node" + index);
            go.transform.SetParent(parent, false);
            Vector3 pos = Vector3.zero, scale = Vector3.one;
            Quaternion rot = Quaternion.identity;
            if (node.TryGetProperty("matrix", out JsonElement mx))
            {
                float[] a = new float[16]; // column-major
                for (int i = 0; i < 16; i++) a[i] = mx[i].GetSingle();
                Vector3 x = new Vector3(a[0], a[1], a[2]), y = new Vector3(a[4], a[5], a[6]), z = new Vector3(a[8], a[9], a[10]);
                pos = new Vector3(a[12], a[13], a[14]);
                scale = new Vector3(x.magnitude, y.magnitude, z.magnitude);
                rot = Quaternion.LookRotation(z, y);
            }
            if (node.TryGetProperty("translation", out JsonElement t)) pos = new Vector3(t[0].GetSingle(), t[1].GetSingle(), t[2].GetSingle());
            if (node.TryGetProperty("rotation", out JsonElement r)) rot = new Quaternion(r[0].GetSingle(), r[1].GetSingle(), r[2].GetSingle(), r[3].GetSingle());
            if (node.TryGetProperty("scale", out JsonElement sc)) scale = new Vector3(sc[0].GetSingle(), sc[1].GetSingle(), sc[2].GetSingle());
            go.transform.localPosition = new Vector3(-pos.x, pos.y, pos.z);
            go.transform.localRotation = new Quaternion(rot.x, -rot.y, -rot.z, rot.w);
            go.transform.localScale = scale;
            if (node.TryGetProperty("mesh", out JsonElement mi))
            {
                int i = mi.GetInt32();
                if (meshes[i] == null)
                {
                    meshes[i] = new Mesh();
                    if (gltf.GetProperty("meshes")[i].TryGetProperty("name", out JsonElement mn)) meshes[i].name = mn.GetString();
                }
                go.AddComponent<MeshFilter>().sharedMesh = meshes[i];
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("GLTFUtility/Standard (Metallic)"));
            }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(gltf, c.GetInt32(), go.transform, meshes);
        }
    }
}
