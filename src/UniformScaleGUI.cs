/*
 * Keeps two Toggles in step with the shared LevelHandler.ForceUniform and ForceNonUniform flags;
 * the toggle methods flip the flags and Update copies them back to the UI each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniformScaleGUI : MonoBehaviour
{
    [SerializeField]
    private Toggle m_ForceUniform;

    [SerializeField]
    private Toggle m_ForceNonUniform;

    void Start()
    {
        // Both toggles must be assigned for the start state, uniform on and non-uniform off, to be
        // applied.
        if (m_ForceNonUniform != null && m_ForceUniform != null)
        {
            m_ForceUniform.isOn = true;
            m_ForceNonUniform.isOn = false;
            LevelHandler.ForceUniform = true;
            LevelHandler.ForceNonUniform = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (m_ForceNonUniform != null)
        {
            if (m_ForceNonUniform.isOn != LevelHandler.ForceNonUniform)
            {
                m_ForceNonUniform.isOn = LevelHandler.ForceNonUniform;
            }

            // Uniform wins: while ForceUniform is set the non-uniform toggle is shown off even if
            // its own flag is true.
            if (LevelHandler.ForceUniform == true)
            {
                m_ForceNonUniform.isOn = false;
            }
        }

        if (m_ForceUniform != null)
        {
            if (m_ForceUniform.isOn != LevelHandler.ForceUniform)
            {
                m_ForceUniform.isOn = LevelHandler.ForceUniform;
            }
        }
    }

    public void toggleUniform()
    {
        LevelHandler.ForceUniform = !LevelHandler.ForceUniform;
    }

    public void toggleNonUniform()
    {
        LevelHandler.ForceNonUniform = !LevelHandler.ForceNonUniform;
    }
}
