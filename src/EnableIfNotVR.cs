using System.Collections.Generic;
using UnityEngine;

public class EnableIfNotVR : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_Enables;

    // Start is called before the first frame update
    void Start()
    {
        // Only enables, once at Start; in VR the list is left as authored.
        if (LevelHandler.WasVR == false)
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
