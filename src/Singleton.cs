/*
 * Gives any class with a public parameterless constructor a single instance that is created on
 * first access. Reset replaces that instance.
 */
using UnityEngine;

public abstract class Singleton<T> where T : new()
{
    private static T instance;

    protected Singleton() { }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazy creation: the instance is built on the first read of Instance.
                instance = new T();
            }

            return instance;
        }
    }

    public static void Reset()
    {
        // Creates a new instance rather than clearing the field, so earlier state is dropped at
        // once.
        instance = new T();
    }
}
