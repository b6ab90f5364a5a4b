using UnityEngine;

/// <summary>
/// Base of the game's one-of-a-kind components. Instance is cached in a static field when the
/// owner wakes, so it can be read from any thread once set; read before that Awake has run, it is
/// looked up in the scene. The field is cleared when its owner is destroyed, so a singleton that
/// lives in one scene is not handed out after that scene is gone.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    // Volatile so a worker thread (FireBaseDatabaseManager.OnGameInfo) sees the value set on the
    // main thread.
    private static volatile T _instance;

    public static T Instance
    {
        get
        {
            T instance = _instance;
            // A reference test, not Unity's == (which asks the engine whether the object is
            // destroyed), so that reading a set instance touches nothing but this field.
            if (!ReferenceEquals(instance, null))
            {
                return instance;
            }

            // Not awake yet: another object's Awake may run first. Found objects are cached so
            // later reads are plain field reads.
            instance = Object.FindObjectOfType<T>();
            if (instance != null)
            {
                _instance = instance;
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(_instance, this))
        {
            _instance = null;
        }
    }
}
