// The project's singleton bases: one live MonoBehaviour or ScriptableObject per type.
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// Uses the cached instance, else an existing one in the scene, else a new GameObject named
    /// after T. Unity's == null is true for destroyed objects, so a destroyed instance is replaced.
    /// </summary>
    public static T GetSingleton()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<T>();
        }
        if (instance == null)
        {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return instance;
    }
}

public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T GetSingleton()
    {
        if (instance == null)
        {
            // Created once per T with CreateInstance.
            instance = CreateInstance<T>();
        }
        return instance;
    }
}
