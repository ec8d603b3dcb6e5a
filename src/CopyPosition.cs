/*
 * Places this object at its target's world position plus a world-space offset each frame, in
 * Update or LateUpdate as m_LateUpdate selects. The setters change the target, the timing and the
 * offset at runtime.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour {
    [SerializeField] private GameObject m_target;
    [SerializeField] private Vector3 m_Offset = new Vector3(0f, 0f, 0f);
    [SerializeField] private bool m_LateUpdate;

    private void Update() {
        if (m_target != null) {
            if (!m_LateUpdate) transform.position = m_target.transform.position + m_Offset;
        }
    }

    /// <summary>
    /// LateUpdate runs after all Updates, so it catches a target moved earlier in the same frame.
    /// </summary>
    void LateUpdate() {
        if (m_target != null) {
            if (m_LateUpdate) transform.position = m_target.transform.position + m_Offset;
        }
    }

    public void setTarget(GameObject obj) {
        m_target = obj;
    }

    public void setLateUpdate(bool _tf) {
        m_LateUpdate = _tf;
    }

    public void setOffset(Vector3 off) {
        m_Offset = off;
    }

    public Vector3 getOffset() {
        return m_Offset;
    }
}
