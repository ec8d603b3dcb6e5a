using UnityEngine;

[ExecuteInEditMode]
public class DepthTexture : MonoBehaviour
{
    private Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a Camera here; runs in the editor too.
        cam = GetComponent<Camera>();
        cam.depthTextureMode = DepthTextureMode.Depth;
    }
}
