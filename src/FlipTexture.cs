using UnityEngine;

/// <summary>
/// Used for flipping the texture on game objects X and/or Y
/// </summary>
public class FlipTexture : MonoBehaviour
{
    [SerializeField]
    private Renderer copyFrom;
    [SerializeField]
    private bool flipY;
    [SerializeField]
    private bool flipX = true;
    [SerializeField]
    private bool flipOnce = true;

    private Renderer myRender;

    private Vector2 lastScale = Vector2.zero;

    // Start is called before the first frame update
    void Start()
    {
        myRender = GetComponent<Renderer>();
        if(myRender != null && copyFrom != null)
        {
            Vector2 scale;
            // Using .material gives each renderer its own material instance, so other objects
            // sharing the material are not flipped.
            scale = copyFrom.material.mainTextureScale;
            if(flipX)
            {
                // e.g. a source scale of (2, 1) becomes (-2, 1).
                scale.x *= -1;
            }
            if(flipY)
            {
                scale.y *= -1;
            }
            if(scale != lastScale)
            {
                myRender.material.mainTextureScale = scale;
                lastScale = scale;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(myRender != null && copyFrom != null && flipOnce == false)
        {
            Vector2 scale;
            // Always read from copyFrom, not this renderer, so the flip is never applied twice.
            scale = copyFrom.material.mainTextureScale;
            if (flipX)
            {
                scale.x *= -1;
            }
            if (flipY)
            {
                scale.y *= -1;
            }
            if (scale != lastScale)
            {
                myRender.material.mainTextureScale = scale;
                lastScale = scale;
            }
        }
    }

    /// <summary>
    /// sets flipping on X axis
    /// </summary>
    public void setFlipX(bool _tf)
    {
        flipX = _tf;
        // Setters switch on per-frame updates so later changes take effect.
        flipOnce = false;
    }

    /// <summary>
    /// sets flipping on Y axis
    /// </summary>
    /// <param name="_tf"></param>
    public void setFlipY(bool _tf)
    {
        flipY = _tf;
        flipOnce = false;
    }
}
