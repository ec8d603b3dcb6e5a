/*
 * Creates one T per closed type at type initialization and exposes it through Instance.
 */
namespace Wing.Utils
{
    public class NormalSingleton<T> where T : new()
    {
        protected static T s_pInstance = new T();
        public static T Instance => s_pInstance;
    }
}
