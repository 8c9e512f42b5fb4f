using UnityEngine;

public class SSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            // Subclasses that don't set _instance in Awake are found in the scene on first use.
            if (_instance == null)
                _instance = FindObjectOfType<T>();

            return _instance;
        }
    }
}
