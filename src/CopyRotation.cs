/*
 * Sets this object's world rotation to the target's each frame, in Update or, when m_LateUpdate is
 * set, in LateUpdate; with no target it does nothing.
 */
using UnityEngine;

public class CopyRotation : MonoBehaviour {
    [SerializeField] private GameObject m_target;
    [SerializeField] private bool m_LateUpdate;

    private void Update() {
        if (m_target != null) {
            if (!m_LateUpdate) transform.rotation = m_target.transform.rotation;
        }
    }

    void LateUpdate() {
        if (m_target != null) {
            if (m_LateUpdate) transform.rotation = m_target.transform.rotation;
        }
    }


}
