/*
 * Forwards calls by method name to the Android activity running the Unity player and keeps one
 * pair of callbacks at a time. Each call replaces both stored callbacks, so SuccCallback and
 * FailCallback only ever run the handlers of the latest call.
 */
using UnityEngine;

/// <summary>
/// Calls the Android activity and keeps the callbacks that AndroidHelper runs when it answers.
/// </summary>
public class AndroidControl : ControlsBase<AndroidControl>
{
    public delegate void Callback();

    Callback m_SuccCallback;
    Callback m_FailCallback;

    AndroidJavaObject GetActivity()
    {
        // The activity is fetched again through UnityPlayer.currentActivity on every call.
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return player.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void CallAndroid(string funcName, string para, Callback succ, Callback fail)
    {
        m_SuccCallback = succ;
        m_FailCallback = fail;
        GetActivity().Call(funcName, para);
    }

    public void CallAndroidExit(string funcName, Callback succ, Callback fail)
    {
        m_SuccCallback = succ;
        m_FailCallback = fail;
        GetActivity().Call(funcName);
    }

    public void SuccCallback()
    {
        // A call that passed no handler leaves nothing to run.
        if (m_SuccCallback != null)
        {
            m_SuccCallback();
        }
    }

    public void FailCallback()
    {
        if (m_FailCallback != null)
        {
            m_FailCallback();
        }
    }
}
