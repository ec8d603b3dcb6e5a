using UnityEngine;

public class CopyText : MonoBehaviour {
    [SerializeField] private TextMesh copyFrom;

    private TextMesh self;

    // Use this for initialization
    void Start() {
        self = GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update() {
        // Assigns only when the text differs, so an unchanged mesh is not rebuilt.
        if (self != null && copyFrom != null) {
            if (self.text != copyFrom.text) {
                self.text = copyFrom.text;
            }
        }
    }
}
