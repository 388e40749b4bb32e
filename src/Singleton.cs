using UnityEngine;

/// <summary>
/// Component singleton: the derived class sets _instance in its Awake. If no such component has
/// woken yet, instance creates one on a new GameObject named after T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }
}
