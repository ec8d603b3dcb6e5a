using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages multiple pairings of game objects
/// Similar to RunSetActive when function in editor
/// </summary>
public class DisableWhen : MonoBehaviour
{
    [SerializeField]
    List<DisableAIfB> m_Pairings = new List<DisableAIfB>();

    // Update is called once per frame
    void Update()
    {
        // Runs every frame; pairs with a missing a or b are skipped.
        foreach (DisableAIfB pair in m_Pairings)
        {
            if (pair.a != null && pair.b != null)
            {
                if (pair.inverse == true)
                {
                    if (pair.b.activeInHierarchy && !pair.a.activeInHierarchy)
                    {
                        pair.a.SetActive(true);
                    }
                    else if (!pair.b.activeInHierarchy && pair.a.activeInHierarchy)
                    {
                        pair.a.SetActive(false);
                    }
                }
                else
                {
                    // Without inverse, a follows the opposite of b: b active turns a off, b
                    // inactive turns a on. activeInHierarchy means b counts as inactive when a
                    // parent is off.
                    if (pair.b.activeInHierarchy && pair.a.activeInHierarchy)
                    {
                        pair.a.SetActive(false);
                    }
                    else if (!pair.b.activeInHierarchy && !pair.a.activeInHierarchy)
                    {
                        pair.a.SetActive(true);
                    }
                }
                
            }
        }
    }
}

/// <summary>
/// Used for pairing a to b togther
/// Usable in editor with RunSetActive when function
/// </summary>
[System.Serializable]
public class DisableAIfB
{
    /// <summary>
    /// a is the object switched, b the one watched.
    /// </summary>
    public GameObject a;
    public GameObject b;
    public bool inverse;
}
