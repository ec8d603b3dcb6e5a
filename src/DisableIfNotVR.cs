using System.Collections.Generic;
using UnityEngine;

public class DisableIfNotVR : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_Disables;

    // Start is called before the first frame update
    void Start()
    {
        // Checked once at Start; later changes to WasVR do not reactivate these objects.
        if (LevelHandler.WasVR == false)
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
