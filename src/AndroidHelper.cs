using UnityEngine;

/// <summary>
/// Receives Android results by method name and forwards them to AndroidControl.
/// </summary>
public class AndroidHelper : ViewBase<AndroidHelper>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The name is what the native side calls, so renaming it breaks the callback.
    /// </summary>
    public void  SuccCallback()
    {
        Debug.Log("android call succ");
        ControlsBase<AndroidControl>.Instance.SuccCallback();
        
    }

    /// <summary>
    /// Same naming rule as the success callback.
    /// </summary>
    public void FailCallback()
    {
        Debug.Log("android call Fail");
        ControlsBase<AndroidControl>.Instance.FailCallback();
    }
}
