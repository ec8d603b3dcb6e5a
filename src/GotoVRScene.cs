using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the given scene after a wait time.
/// </summary>
public class GoToVRScene : MonoBehaviour
{
    [SerializeField]
    private float m_WaitTime = 3;
    [SerializeField]
    private string m_LoadScene = "VRScene";
    private float waitTimer = 0;

    // Update is called once per frame
    void Update()
    {
        waitTimer += 1 * Time.deltaTime;
        // With 3, loads after about three seconds; zero or less loads on the first Update.
        if(waitTimer >= m_WaitTime)
        {
            SceneManager.LoadScene(m_LoadScene);
        }
    }
}
