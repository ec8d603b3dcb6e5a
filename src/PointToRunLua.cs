/*
 * Holds one public RunLUA reference and has no behavior of its own.
 */
using UnityEngine;

public class PointToRunLua : MonoBehaviour
{
    public RunLUA myRunLua;
}
