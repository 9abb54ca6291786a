/*
 * Puts UI prefabs into the scene under a root found by name. Dialogs and tips go under "SecPage",
 * and the loading overlay goes under "SecPageCanvas". Each prefab is loaded through
 * ResourcesLoad.Load, instantiated at the origin and parented to the root. Callbacks and text are
 * attached by scanning the new instance's RectTransforms for fixed child names such as "button",
 * "button1", "close", "sure" and "tip". Only the latest transient tip is tracked, in m_Tips, and
 * it is destroyed before the next one is shown. OpenLoading and CloseLoading work as a pair: the
 * close step finds the overlay by the name Unity gives a clone.
 */
using System;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class PopDialogControl : ControlsBase<PopDialogControl>
{
    /// <summary>
    /// Parameterless handler that the popup methods attach to button clicks.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// The tip made by the latest popTipsView call, kept so that the next call can destroy it
    /// first.
    /// </summary>
    GameObject m_Tips;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Init()
    {
    }
    public void popDialogLogic(GameObject go)
    {
        Debug.Log(go.name);
    }
    public GameObject popDialogueBox()
    {
        // With one argument, C# picks the single-parameter overload over the ones that would need
        // defaults filled in, so no button wiring happens here.
        return popSecPageDialog("Prefab/Public/DialogueBox");
    }
     public GameObject popSecPageDialog(string path)
    {
        if (String.IsNullOrEmpty(path))
        {
            return null;
        }
        // GameObject.Find returns only active objects, so if no active "SecPage" exists the method
        // returns null and instantiates nothing.
        GameObject SecPageRoot = null;
        if (Util.Singleton<SceneManager>.Instance.SceneTag == SceneManager.SCENETAG.SceneMain)
        {
            SecPageRoot = GameObject.Find("SecPage");
        }
        else
        {
            SecPageRoot = GameObject.Find("SecPage");
        }
        if (SecPageRoot != null)
        {
            UnityEngine.Object obj = ResourcesLoad.Load(path);
            GameObject dialog = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            SecPageRoot.SetActive(true);
            dialog.SetActive(true);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent, so the UI layout from the prefab holds under SecPage.
            dialog.transform.SetParent(SecPageRoot.transform, false);
            return dialog;
        }
        return null;
    }
    public GameObject popSecPageDialog(string path, Callback func = null)
    {
        if (String.IsNullOrEmpty(path))
        {
            return null;
        }
        GameObject SecPageRoot = null;
        if (Util.Singleton<SceneManager>.Instance.SceneTag == SceneManager.SCENETAG.SceneMain)
        {
            SecPageRoot = GameObject.Find("SecPage");
        }
        else
        {
            SecPageRoot = GameObject.Find("SecPage");
        }
        if (SecPageRoot != null)
        {
            UnityEngine.Object obj = ResourcesLoad.Load(path);
            GameObject dialog = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            SecPageRoot.SetActive(true);
            dialog.SetActive(true);
            dialog.transform.SetParent(SecPageRoot.transform, false);
            if (func != null)
            {
                // GetComponentsInChildren includes the dialog root itself but skips inactive
                // children. Every match named "button" gets its own listener, so two such children
                // would each run func.
                RectTransform[] allChild = dialog.GetComponentsInChildren<RectTransform>();
                foreach (RectTransform rect in allChild)
                {
                    if (rect.name == "button" && func != null)
                    {
                        rect.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            func();
                        });
                    }
                }
            }
            return dialog;
        }
        return null;
    }
    /// <summary>
    /// Fills every child named "tip" with data. func is attached to "button". funca is attached to
    /// both "button1" and "close", so closing runs the same callback as the second button.
    /// </summary>
    public GameObject popSecPageDialog(string path, string data, Callback func = null,Callback funca=null)
    {
        if (String.IsNullOrEmpty(path))
        {
            return null;
        }
        GameObject SecPageRoot = GameObject.Find("SecPage");
        if (SecPageRoot != null)
        {
            UnityEngine.Object obj = ResourcesLoad.Load(path);
            GameObject dialog = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            SecPageRoot.SetActive(true);
            dialog.SetActive(true);
            dialog.transform.SetParent(SecPageRoot.transform, false);
            RectTransform[] allChild = dialog.GetComponentsInChildren<RectTransform>();
            foreach (RectTransform rect in allChild)
            {
                if (rect.name == "tip")
                {
                    rect.GetComponent<Text>().text = data;
                }
                if (rect.name == "button" && func != null)
                {
                    rect.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        func();
                    });
                }
                if (rect.name == "button1" && funca != null)
                {
                    rect.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        funca();
                    });
                }
              
                if (rect.name == "close" && funca != null)
                {
                    rect.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        funca();
                    });
                }
            }
            return dialog;
        }
        return null;
    }
    /// <summary>
    /// Shows a TipsDialog with data in its TipsDialogView content. func goes to "sure" and
    /// closeFunc to "close". The instance is not returned, so callers reach it only through those
    /// callbacks.
    /// </summary>
    public void popTipsDialog(string data,Callback func =null,Callback closeFunc = null)
    {

        GameObject SecPageRoot = GameObject.Find("SecPage");
        if (SecPageRoot != null)
        {
            UnityEngine.Object obj = ResourcesLoad.Load("Prefab/Public/TipsDialog");
            GameObject dialog = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            if (dialog != null)
            {
                dialog.SetActive(true);
                dialog.transform.SetParent(SecPageRoot.transform, false);
                dialog.GetComponent<TipsDialogView>().m_Content.text = data;
                RectTransform[] allChild = dialog.GetComponentsInChildren<RectTransform>();
                foreach (RectTransform rect in allChild)
                {
                    if (rect.name == "sure"&& func != null)
                    {
                        rect.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            func();
                        });
                    }
                    if (rect.name == "close" && closeFunc != null)
                    {
                        rect.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            closeFunc();
                        });
                    }
                }
            }
        }
    }
    /// <summary>
    /// Vibration fires before the root lookup, so it happens even when no tip can be shown.
    /// </summary>
    public void popTipsView(string data)
    {
        
        GameView.Instance.Vibration();
        GameObject SecPageRoot = GameObject.Find("SecPage");
        
        if (SecPageRoot != null)
        {
            if (m_Tips != null)
            {
                // Destroy takes effect at the end of the frame, so the old tip may still be
                // visible during the frame in which the new one is made.
                GameObject.Destroy(m_Tips);
            }
            UnityEngine.Object obj = ResourcesLoad.Load("Prefab/Public/Tips");
            m_Tips = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            if (m_Tips != null)
            {
                m_Tips.SetActive(true);
                m_Tips.transform.SetParent(SecPageRoot.transform, false);
                // Transform.Find with a plain name searches only direct children, so "content"
                // must sit directly under the tip root.
                m_Tips.transform.Find("content").GetComponent<Text>().text = data;
            }
        }
    }
    /// <summary>
    /// Each call adds another overlay, and CloseLoading removes only one. Calls therefore have to
    /// be balanced one-to-one.
    /// </summary>
    public void OpenLoading()
    {
        GameObject SecPageRoot = GameObject.Find("SecPageCanvas");
        if (SecPageRoot != null)
        {
            UnityEngine.Object obj = ResourcesLoad.Load("Prefab/Load/loading");
            GameObject loadingView = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            SecPageRoot.SetActive(true);
            loadingView.SetActive(true);
            loadingView.transform.SetParent(SecPageRoot.transform, false);
        }
    }
    public void CloseLoading()
    {
        GameObject SecPageRoot = GameObject.Find("SecPageCanvas");
        if (SecPageRoot != null)
        {
            // Instantiated copies are named after the asset with "(Clone)" appended, so this
            // matches an overlay made from "Prefab/Load/loading".
            Transform child = SecPageRoot.transform.Find("loading(Clone)");
            if (child != null)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
