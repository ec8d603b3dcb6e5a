/*
 * Holds one public integer identifier, which starts at -1.
 */
using UnityEngine;

public class ObjUID : MonoBehaviour
{
    public int myUID = -1;
}
