/*
 * Keeps up to three player renderers tinted with the shared LevelHandler.playerColor, seeding that
 * color from the body material at start and repainting only when it changes.
 */
using UnityEngine;

public class SetPlayerColor : MonoBehaviour
{
    [SerializeField]
    private Renderer m_PlayerBody;

    [SerializeField]
    private Renderer m_SecondMesh;

    [SerializeField]
    private Renderer m_ThirdMesh;

    /// <summary>
    /// Last color applied; Update compares against it so materials are touched only after
    /// LevelHandler.playerColor changes.
    /// </summary>
    private Color lastColor = new Color(0, 0, 0);

    // Start is called before the first frame update
    void Start()
    {
        if (m_PlayerBody != null)
        {
            LevelHandler.playerColor = m_PlayerBody.material.color;
        }

        lastColor = LevelHandler.playerColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_PlayerBody != null)
        {
            if (LevelHandler.playerColor != lastColor)
            {
                // The extra meshes follow the body only; without a body renderer nothing is
                // repainted.
                m_PlayerBody.material.color = LevelHandler.playerColor;

                if (m_SecondMesh != null)
                {
                    m_SecondMesh.material.color = LevelHandler.playerColor;
                }

                if (m_ThirdMesh != null)
                {
                    m_ThirdMesh.material.color = LevelHandler.playerColor;
                }

                lastColor = LevelHandler.playerColor;
            }
        }
    }
}
