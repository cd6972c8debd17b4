using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the live component of type T in the loaded scene, found when first
/// asked for and found again once that one is destroyed by a scene load.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
