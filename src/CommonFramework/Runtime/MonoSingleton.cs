using UnityEngine;

namespace CommonFramework.Runtime
{
    /// <summary>
    /// One live instance of T, found in the scene or created on its own object on first read, and
    /// kept across scene loads.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        private void OnDestroy()
        {
            OnDestroyInstance();
        }

        /// <summary>
        /// Forgets the instance, so the next read of Instance finds or creates a new one.
        /// </summary>
        protected virtual void OnDestroyInstance()
        {
            if (instance == this)
                instance = null;
        }
    }
}
