using UnityEngine;

namespace KWCore.Utils
{
    /// <summary>
    /// Instance is the scene's one, or a new GameObject with it when there is none. A destroyed
    /// instance compares equal to null, so it is found or made again.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }
    }
}
