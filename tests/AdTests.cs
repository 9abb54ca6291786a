/*
 * Checks the speed-up ad. Watching it doubles the time scale and the income per second, lights the
 * road car's trail and counts down a timer that a second ad extends. When the timer runs out,
 * everything goes back. It also checks that the speed-up is refused during the tutorial or when
 * the ad fails, and that the back key quits through the Android bridge.
 */
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    [Fact]
    public void SpeedUpDoublesIncomeAndEndsByTime()
    {
        StartWithSave(Profile(1, 2, 0), SavedCar(1, 1, 2, true));
        Run("speedup");
        Assert.Contains("ShowAd 6", AndroidJavaObject.Calls);
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal("20  每秒", View.m_SecondGold.text);
        Assert.Contains("speed-up 02:30", Screen);
        Transform trail = View.m_CarRoad.GetComponentsInChildren<RoadCar>()[0].transform.Find("trailSpeedUp");
        CarRGBDefine rgb = ControlsBase<RoadControl>.Instance.m_dictCarRgb[2];
        Assert.True(trail.gameObject.activeSelf);
        // The speed-up trail on the road car takes its colour from the RGB entry keyed 2 in
        // RoadControl, with each byte channel divided by 255 to give Unity's 0 to 1 range.
        Assert.Equal(new Color(rgb.R / 255f, rgb.G / 255f, rgb.B / 255f), trail.Find("Car_Faster_Effect_01").GetComponent<TrailRenderer>().startColor);

        // Tick 10 of the 150-second speed-up leaves 140. A second speed-up adds another 150 to
        // give 290, so ticking 291 seconds is just enough to end it.
        Run("tick 10");
        Assert.Equal(140, View.m_SpeedUpTime, 1);
        Run("speedup");
        Assert.Equal(290, View.m_SpeedUpTime, 1);
        Run("tick 291");
        Assert.False(View.m_IsSpeedUp);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("10  每秒", View.m_SecondGold.text);
        Assert.DoesNotContain("speed-up", Screen);
        Assert.False(trail.gameObject.activeSelf);
    }

    [Fact]
    public void SpeedUpIsRefusedInTheTutorialAndWhenTheAdFails()
    {
        Restart();
        Run("speedup");
        // A restart with no save leaves the tutorial unfinished, so the refusal comes before any
        // ad is requested.
        Assert.Equal("请先完成新手引导", Tip());
        Assert.DoesNotContain("ShowAd 6", AndroidJavaObject.Calls);

        Restart(false);
        StartWithSave(Profile(1, 1, 0));
        // A failing ad call gives the retry tip and leaves the time scale at 1.
        AndroidJavaObject.Fail = true;
        Run("speedup");
        Assert.Equal("广告加载失败,请稍后重试", Tip());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapeKeyEndsTheGame()
    {
        Restart();
        Run("back");
        Assert.Contains("Exit", AndroidJavaObject.Calls);
        Assert.True(Application.QuitCalled);
    }
}
