/*
 * Each frame copies the TextMesh colour onto the MeshRenderer's material. Both components are
 * fetched lazily, and if either is missing the object deactivates itself, which stops further
 * updates.
 */
using UnityEngine;

public class CopyTextColor : MonoBehaviour {
    private MeshRenderer m_Renderer;
    private TextMesh m_Text;

	// Update is called once per frame
	void Update () {
        if (m_Renderer == null) {
            m_Renderer = GetComponent<MeshRenderer>();
        }
        if (m_Text == null) {
            m_Text = GetComponent<TextMesh>();
        }

        if (m_Renderer != null && m_Text != null) {
            m_Renderer.material.color = m_Text.color;
        } else {
            gameObject.SetActive(false);
        }
    }
}
