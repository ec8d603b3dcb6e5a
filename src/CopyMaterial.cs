/*
 * Mirrors the shader, main colour, main texture, texture offset and texture scale of another
 * renderer's material onto this renderer's material every frame. It can leave the texture alone
 * and can flip the texture scale on X and/or Y so the copy appears mirrored.
 */
using UnityEngine;

public class CopyMaterial : MonoBehaviour {
    [SerializeField] private Renderer copyFrom;
    [SerializeField] private bool skipTexture;
    [SerializeField] private bool flipX = true;
    [SerializeField] private bool flipY;

    private Renderer myRender;

    // Use this for initialization
    void Start() {
        myRender = GetComponent<Renderer>();

        if (myRender != null) {
            // Reading material gives this renderer its own material instance, so the flip affects
            // only this object; e.g. with flipX a scale of (1, 1) becomes (-1, 1).
            Vector2 scale = myRender.material.mainTextureScale;
            if (flipX) scale.x *= -1f;
            if (flipY) scale.y *= -1f;
            myRender.material.mainTextureScale = scale;
        }
    }

    // Update is called once per frame
    void Update() {
        if (copyFrom != null && myRender != null) {
            if (copyFrom.material.shader != null && copyFrom.material.shader != myRender.material.shader) {
                myRender.material.shader = copyFrom.material.shader;
            }
            // Exceptions from the colour properties are swallowed so the rest of the copy still
            // runs.
            try {
                if (copyFrom.material != null && copyFrom.material.HasProperty("_Color")) {
                    if (myRender.material != null && myRender.material.HasProperty("_Color")) {
                        if (copyFrom.material.color != myRender.material.color) {
                            myRender.material.color = copyFrom.material.color;
                        }
                    }
                }
            } catch {
                //ignore
            }
            if (!skipTexture && copyFrom.material.mainTexture != null && copyFrom.material.mainTexture != myRender.material.mainTexture) {
                myRender.material.mainTexture = copyFrom.material.mainTexture;
            }
            if (copyFrom.material.mainTextureOffset != myRender.material.mainTextureOffset) {
                myRender.material.mainTextureOffset = copyFrom.material.mainTextureOffset;
            }
            if (copyFrom.material.mainTextureScale != myRender.material.mainTextureScale) {
                // The flip is applied to the source scale, so the copy stays mirrored relative to
                // the source rather than being flipped twice.
                Vector2 scale = copyFrom.material.mainTextureScale;
                if (flipX) scale.x *= -1f;
                if (flipY) scale.y *= -1f;
                myRender.material.mainTextureScale = scale;
            }
        }
    }
}
