/*
 * At start, turns the attached mesh inside out by negating every normal and reversing each
 * triangle's winding, so faces show from the other side.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    private void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;

        if (filter != null)
        {
            // Reading filter.mesh gives this renderer its own mesh copy, so the shared asset stays
            // unchanged.
            Mesh mesh = filter.mesh;

            //Reverse the direction of the normals
            Vector3[] normals = mesh.normals;
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }
            mesh.normals = normals;

            //Reverse the order of the triangles
            for (int m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                // Each group of three indices is one triangle. Swapping its first two, for example
                // (0,1,2) to (1,0,2), reverses the winding.
                for (int j = 0; j < triangles.Length; j += 3)
                {
                    int temp = triangles[j];
                    triangles[j] = triangles[j + 1];
                    triangles[j + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }
        }
    }
}
