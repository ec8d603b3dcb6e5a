// Stands in for the scene's FloatingText component (global singleton MonoBehaviour). Plain: InitializeScriptableText
// creates a TextMesh object holding the text at the position; the instance is made on first use when the scene has none.
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    static FloatingText current;

    public static FloatingText instance
    {
        get
        {
            if (current == null) current = FindObjectOfType<FloatingText>();
            if (current == null) current = new GameObject("FloatingText").AddComponent<FloatingText>();
            return current;
        }
    }

    public GameObject InitializeScriptableText(int type, Vector3 position, string text)
    {
        GameObject go = new GameObject("FloatingText" + type);
        go.transform.position = position;
        go.AddComponent<TextMesh>().text = text;
        return go;
    }
}
