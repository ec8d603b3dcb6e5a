/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
