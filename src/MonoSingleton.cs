using UnityEngine;

/// <summary>
/// MonoBehaviour singleton. Instance returns the registered object, else one found in the scene,
/// else a new GameObject named after T. An object created here, or one that registers itself in
/// Awake, is kept across scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // AddComponent runs Awake, which normally registers the new object already.
                    T created = new GameObject(typeof(T).Name).AddComponent<T>();
                    if (_instance == null)
                    {
                        _instance = created;
                    }
                    DontDestroyOnLoad(created.gameObject);
                }
            }
            return _instance;
        }
    }

    public static T GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Registers the first object of T. A subclass that overrides Awake without calling it is
    /// found by Instance instead and stays in its scene.
    /// </summary>
    protected virtual void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
