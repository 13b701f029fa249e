/*
 * Gives one shared, lazily created T per closed generic type, built through Activator so a
 * non-public parameterless constructor also works; Create and Destroy are instance methods that
 * fill or clear that shared slot.
 */
using System;

namespace CommonFramework.Runtime
{
    public class Singleton<T> where T : class
    {
        private static T instance;

        public void Create()
        {
            if (instance == null)
                instance = Activator.CreateInstance(typeof(T), true) as T;
        }

        public static T Instance
        {
            get
            {
                if (instance == null) instance = Activator.CreateInstance(typeof(T), true) as T;
                return instance;
            }
        }

        public void Destroy()
        {
            instance = null;
        }
    }
}
