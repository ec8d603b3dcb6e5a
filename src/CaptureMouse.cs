/*
 * Escape toggles the cursor between locked and hidden, and free and visible. Disabling or
 * destroying the component frees and shows it, so the cursor is not left locked afterwards.
 */
using UnityEngine;

public class CaptureMouse : MonoBehaviour {

    void Update() {
        if (Input.GetKeyDown("escape")) {
            if (Cursor.visible) {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            } else {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    private void OnDisable() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void OnDestroy() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
