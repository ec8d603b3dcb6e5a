// Stands in for LE_LevelEditor.Core.LE_Object of the Level Editor asset (with the project's ScriptProperty and
// RunScriptProperty additions): a plain holder of the object's script and its run flag.
using UnityEngine;

namespace LE_LevelEditor.Core
{
    public class LE_Object : MonoBehaviour
    {
        public string ScriptProperty { get; set; } = "";
        public bool RunScriptProperty { get; set; }
    }
}
