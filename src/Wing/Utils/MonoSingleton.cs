/*
 * Gives each MonoBehaviour type T one lazily found or created scene instance, cached in a static
 * field that is separate for each closed generic type.
 */
using UnityEngine;
namespace Wing.Utils
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static bool s_bEnableAutoCreate = true;
        protected static T s_pInstance;
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public static T Instance
        {
            get
            {
                if (s_pInstance == null)
                {
                    s_pInstance = FindObjectOfType<T>();
                    // With auto-create off, Instance returns null when no T exists; otherwise a
                    // new object named after T is parented under one shared holder object.
                    if (s_pInstance == null && s_bEnableAutoCreate)
                    {
                        var globalParent = GameObject.Find("Singletion");
                        if (globalParent == null)
                        {
                            globalParent = new GameObject("Singletion");
                        }
                        var go = new GameObject(typeof(T).Name);
                        go.transform.SetParent(globalParent.transform);
                        s_pInstance = go.AddComponent<T>();
                    }
                }
                return s_pInstance;
            }
        }
        /// <summary>
        /// Instance never calls this.
        /// </summary>
        public virtual void Initialize()
        {

        }
    }
}
