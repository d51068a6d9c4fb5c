using UnityEngine;

/// <summary>
/// A lazy Instance like GameManager's for the scene's other singletons. It finds the component on
/// first access, also while its view is hidden.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance = null;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Object.FindObjectOfType<T>(true);
            }

            return s_Instance;
        }
    }
}
