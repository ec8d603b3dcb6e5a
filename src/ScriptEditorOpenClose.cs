/*
 * Mirrors this object's enabled state into the shared LevelHandler.ScriptEditorOpen flag.
 */
using UnityEngine;

public class ScriptEditorOpenClose : MonoBehaviour
{
    void OnEnable()
    {
        LevelHandler.ScriptEditorOpen = true;
    }

    void OnDisable()
    {
        LevelHandler.ScriptEditorOpen = false;
    }
}
