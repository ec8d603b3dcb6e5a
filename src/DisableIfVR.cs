using System.Collections.Generic;
using UnityEngine;

public class DisableIfVR : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_Disables;

    // Start is called before the first frame update
    void Start()
    {
        // Read once at Start; objects disabled here are never re-enabled by this script.
        if (LevelHandler.WasVR == true)
        {
            foreach (GameObject dis in m_Disables)
            {
                dis.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
