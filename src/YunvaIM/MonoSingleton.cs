/*
 * Gives each MonoBehaviour subclass T one shared instance. The first access finds an existing T in
 * the scene or creates a GameObject carrying one, and calls Init only on a newly created instance.
 * Awake lets a component placed in the scene claim the slot first. After OnApplicationQuit,
 * instance returns null, so nothing new is created during shutdown.
 */
using UnityEngine;
 

namespace YunvaIM
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        /// <summary>
        /// Static per closed generic type, so each T keeps its own instance.
        /// </summary>
        private static T m_Instance = null;
        private static bool isPlaying = true;

            public static T instance
            {
                get
                {
                    if (!isPlaying)
                    return null;

                    if (m_Instance == null)
                    {
                        m_Instance = FindObjectOfType(typeof(T)) as T;
                        if (m_Instance == null)
                        {
                            m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                            m_Instance.Init();
                        }
                    }
                    return m_Instance;
                }
            }

        protected MonoSingleton() { }

        void Awake()
        {
            if (m_Instance == null)
                m_Instance = this as T;
        }

        public void Create()
        {
            //do nothing; just to make sure the instance is created.
        }

        public virtual void Init()
        {
        }

        void OnApplicationQuit()
        {
            m_Instance = null;
            isPlaying = false;
        }
            
    }
}
