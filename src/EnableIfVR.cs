using System.Collections.Generic;
using UnityEngine;

public class EnableIfVR : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_Enables;

    // Start is called before the first frame update
    void Start()
    {
        // Only enables, once at Start; outside VR the list keeps its scene state.
        if (LevelHandler.WasVR == true)
        {
            foreach (GameObject en in m_Enables)
            {
                en.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
