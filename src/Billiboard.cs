using UnityEngine;

/// <summary>
/// Also runs in the editor, so objects face the camera without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class Billiboard : MonoBehaviour {
    [SerializeField] public Camera RenderCamera;
    // Use this for initialization
    private void Start () {
	}
	// Update is called once per frame
	void Update () {
        // Copies the camera's facing direction instead of aiming at its position, so every
        // billboard stays parallel to the view plane.
        if (RenderCamera != null) transform.forward = RenderCamera.transform.forward;

    }
}
