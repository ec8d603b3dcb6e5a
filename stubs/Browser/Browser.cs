// Stands in for the embedded web-view component `Browser` (global namespace). The project only names the type
// (InData.runJS / runJSFunc parameters); no member is called, so it is a plain component.
using UnityEngine;

public class Browser : MonoBehaviour
{
}
