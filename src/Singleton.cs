/*
 * Two lazy singleton bases: Singleton<T> creates a plain object on the first Instance read, and
 * SingletonMono_Destroyable<T> finds or creates a scene component. Static fields are separate for
 * each T, so each type gets its own instance.
 */
using System;
using UnityEngine;

public class Singleton<T> : IDisposable where T : class
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Passing true lets T have a non-public parameterless constructor. Dispose on any
                // instance clears the shared field, so the next read builds a new object.
                _instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return _instance;
        }
    }

    public void Dispose()
    {
        _instance = null;
    }
}

public class SingletonMono_Destroyable<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance = null;
    private static object _lock = new System.Object();

    public static T createInstance () {
        if ( SingletonMono_Destroyable<T>._instance != null )
            return SingletonMono_Destroyable<T>._instance;

        lock ( SingletonMono_Destroyable<T>._lock ) {
            if ( SingletonMono_Destroyable<T>._instance == null ) {

                SingletonMono_Destroyable<T>._instance = (T)FindObjectOfType(typeof(T));

                // With several T components in the scene, the error is logged and the one
                // FindObjectOfType returned is kept.
                if ( FindObjectsOfType(typeof(T)).Length > 1 ) {
                    Debug.LogError("[Singleton] Something went really wrong " +
                        " - there should never be more than 1 singleton!" +
                        " Reopenning the scene might fix it.");
                    return SingletonMono_Destroyable<T>._instance;
                }

                if ( SingletonMono_Destroyable<T>._instance == null ) {
                    GameObject singleton = new GameObject();
                    SingletonMono_Destroyable<T>._instance = singleton.AddComponent<T>();
                    singleton.name = "(singleton) " + typeof(T).ToString();
                }
            }
        }
        return SingletonMono_Destroyable<T>._instance;
    }

    public static T Instance {
        get {
            return createInstance();
        }
    }

    /// <summary>
    /// Only the cached reference is cleared. The object stays in the scene, and the next Instance
    /// call searches for it again.
    /// </summary>
    public virtual void Destroy () {
        SingletonMono_Destroyable<T>._instance = null;
    }
}
