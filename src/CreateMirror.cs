using UnityEngine;

public class CreateMirror : MonoBehaviour {
    [SerializeField]
    private Camera m_Cam;
    [SerializeField]
    private MeshRenderer m_Quad;
    private RenderTexture renderTexture;

    // Use this for initialization
    void Start() {
        // 512x512 colour target with a 16-bit depth buffer.
        renderTexture = new RenderTexture(512, 512, 16);
        renderTexture.Create();

        if (m_Cam != null) {
            m_Cam.targetTexture = renderTexture;
        }

        if (m_Quad != null) {
            // Shows the camera's live render on the quad, which makes it act as a mirror.
            m_Quad.material.mainTexture = renderTexture;
        }
    }

    // The render texture's memory is freed with the mirror.
    void OnDestroy() {
        if (renderTexture != null) Destroy(renderTexture);
    }
}
