/*
 * At start, activates the display at index displayNo if that many displays exist; otherwise logs a
 * message and deactivates this object.
 */
using UnityEngine;

public class MultiDisplayCam : MonoBehaviour
{
    [SerializeField] int displayNo = 0;

    void Start()
    {
        if(Display.displays.Length > displayNo)
        {
            Display.displays[displayNo].Activate();
        }
        else
        {
            Debug.Log("[" + gameObject.name + "] Not enough displays! Tried to use display on: " + displayNo + ". Disabling object");
            gameObject.SetActive(false);
        }
        
    }

}
