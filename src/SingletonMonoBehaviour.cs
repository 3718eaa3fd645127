using UnityEngine;

/// <summary>
/// The one live T, made on first use on its own object, which scene loads keep.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T _instance;

    public static T instance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<T>();
            _instance.Init();
        }
        return _instance;
    }

    protected virtual void Init()
    {
    }
}
