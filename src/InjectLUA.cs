using UnityEngine;
using LE_LevelEditor.Core;

/// <summary>
/// Used for merging more LUA to a runlua script that has already
/// been placed and onlty has basic functions.
/// </summary>
public class InjectLUA : MonoBehaviour
{
    [SerializeField]
    private LE_Object myObj;
    [SerializeField, TextArea(10,15)]
    private string injectText = "";

    // Start is called before the first frame update
    void Start()
    {
        if (myObj == null)
        {
            myObj = GetComponent<LE_Object>();
        }
        // Fills only an exactly empty script; null or existing scripts stay as they are, nothing
        // is merged.
        if (myObj != null && myObj.ScriptProperty == "")
        {
            myObj.ScriptProperty = injectText;
            myObj.RunScriptProperty = true;
        }
    }
}
