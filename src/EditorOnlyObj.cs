using UnityEngine;

public class EditorOnlyObj : MonoBehaviour
{
    /// <summary>
    /// This checks if in editor mode and deactivates self if not.
    /// </summary>
    void OnEnable()
    {
        // Runs on every enable; needs an active object tagged IsEditor to stay on.
        if(GameObject.FindWithTag("IsEditor") == null)
        {
            gameObject.SetActive(false);
        }
    }
}
