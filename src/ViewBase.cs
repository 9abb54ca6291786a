/*
 * Gives each view type T a single static instance. Awake registers the first component and throws
 * on a second live one. OpenView instantiates the prefab at the path and adds T when no instance
 * exists, and otherwise reactivates the existing one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewBase<T> : MonoBehaviour where T : ViewBase<T>
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            return _instance;
        }
    }
    public static bool Exists{get;private set;}
    protected static GameObject prefGo;

    public static void OpenView(string path)
    {
        if (Instance == null)
        {
            // AddComponent runs T's Awake, which sets Instance.
            prefGo = Instantiate(ResourcesLoad.Load(path) as GameObject);
            prefGo.AddComponent<T>();
        }
        else
        {
            if (!Instance.gameObject.activeSelf)
            {
                Instance.gameObject.SetActive(true);
            }
        }
    }


    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
            Exists = true;

        }
        else if (_instance != this)
        {
            Debug.Log(_instance);
            throw new System.InvalidOperationException("Can't have two instances of a view");
        }
    }

    protected virtual void OnDestroy()
    {
        // _instance is left set, but Unity's overloaded == makes a destroyed instance compare
        // equal to null, so OpenView and Awake will accept a new one.
        if (_instance == this)
        {
            Exists = false;
        }
    }


}
