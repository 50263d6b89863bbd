// Stand-in for Stan's Assets SA_Singleton<T> (plug-in base class, plain stand-in): the scene's one component of type T,
// found with FindObjectOfType or else created on a new GameObject named after T.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance { get { return Instance; } }

    public static T Instance
    {
        get
        {
            if (_instance == null) // Unity null: also true once the cached component is destroyed
            {
                _instance = Object.FindObjectOfType<T>();
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        _instance = null;
    }
}
