public class AdControl : ControlsBase<AdControl>
{
    /// <summary>
    /// Shows the ad placement id through the Android activity; succ or fail runs on its answer.
    /// </summary>
    public void ShowAd(string id, AndroidControl.Callback succ = null, AndroidControl.Callback fail = null)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroid("ShowAd", id, succ, fail);
    }
}
