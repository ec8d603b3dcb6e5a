// Stands in for LE_LevelEditor.UI.LE_GUI3dObject of the Level Editor asset: plain, it remembers the selected object.
using UnityEngine;
using LE_LevelEditor.Core;

namespace LE_LevelEditor.UI
{
    public class LE_GUI3dObject : MonoBehaviour
    {
        public LE_Object SelectedObject { get; private set; }

        public void SelectObject(LE_Object obj) { SelectedObject = obj; }
    }
}
