/*
 * Finds or creates the single scene component of type T. Instance reuses the cached object,
 * otherwise searches the scene, and otherwise makes a new GameObject named after the type.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a
            // destroyed instance leads to a new search.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
                if (instance == null)
                {
                    instance = new GameObject().AddComponent<T>();
                    instance.gameObject.name = instance.GetType().Name;
                }
            }
            return instance;
        }
    }

    public void Reset()
    {
        // Only clears the cached reference; the next Instance read searches the scene again.
        instance = null;
    }

    public static bool Exists()
    {
        // Reports whether an instance is cached, without searching or creating one.
        return (instance != null);
    }
}
