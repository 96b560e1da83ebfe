using UnityEngine;

/// <summary>
/// One live instance per type, kept across scene loads; a scene's own copy takes over from the one
/// kept when it wakes. Instance is null once the object is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    private void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(Instance.gameObject);
        }
        Instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
