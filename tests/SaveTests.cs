/*
 * Tests what carries across sessions and time away. Progress made during play is read back after
 * Restart. A RealTimeStamp in the past drives the boost countdown, the gift cars and the Collect
 * payout. AndroidJavaObject.Fail makes the ad request fail.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void ProgressIsSavedAndRestored()
    {
        StartWithSave(Profile(1, 2, 1000), SavedCar(1, 1, 2));
        Run("sound", "buy", "run 1");
        Restart();
        // One Lv1 buy at 100 from 1000 leaves 900.
        Assert.Equal(900, User.getGold(), 2);
        Assert.Equal(1, User.getLv());
        Assert.Equal(2, User.getUnlockCarLv());
        Assert.Equal(1, User.getBuyCarCount()[0]);
        Assert.False(User.getSoundState());
        Assert.Equal(8, User.getGuideStep());
        Assert.Contains("park: 1[Lv2 run] 2[Lv1] 3[-]", Screen);
        // A lone Lv2 car fills the single light: 50 / 5.5 × 1.1 = 10 a second.
        Assert.Contains("road: RoadCar_2 | lights 1/1 | full road bonus +10%", Screen);
        Assert.Equal("10  每秒", View.m_SecondGold.text);
    }

    [Fact]
    public void TimeAwayGivesGiftCarsAfterTheTutorialAndResumesTheBoost()
    {
        UserInfo user = Profile(1, 1, 0);
        user.RealTimeStamp = TimeUtil.GetTimeStamp(true) - 200;
        user.SpeedUpTime = 300;
        StartWithSave(user);
        Assert.True(View.m_IsSpeedUp);
        // 300 boost seconds minus 200 seconds away leave about 100; the range allows for time
        // passing during the test.
        Assert.InRange(View.m_SpeedUpTime, 98, 100);
        Assert.Equal(3, ControlsBase<CarControl>.Instance.m_dictCarObj.Count);

        Restart(false);
        user.GuideStep = 5;
        // At guide step 5 the tutorial is unfinished, so no gift cars appear.
        StartWithSave(user);
        Assert.Empty(ControlsBase<CarControl>.Instance.m_dictCarObj);
    }

    [Fact]
    public void CollectPaysATenthOfTheTimeAwayOnceOnClose()
    {
        UserInfo user = Profile(1, 2, 0);
        user.RealTimeStamp = TimeUtil.GetTimeStamp(true) - 2000;
        StartWithSave(user, SavedCar(1, 1, 2, true));
        Run("tick 5.2");
        // A tenth of 2000 s away is 200 s at the Lv2 rate of 50 / 5.5, about 1,818.2.
        Assert.Equal("1,818", Find("SecPage/Collect(Clone)/gold").GetComponent<Text>().text);
        Assert.True(ViewBase<CollectView>.Exists);
        // The second close does nothing, so the gold is paid only once.
        Run("collect close", "collect close");
        Assert.Equal(200 * 50 / 5.5, User.getGold(), 2);
        Assert.Null(Find("SecPage/Collect(Clone)"));
        Assert.False(ViewBase<CollectView>.Exists);
    }

    [Fact]
    public void CollectDoublePaysTwiceWithBoostSecondsAtDoubleAfterTheAd()
    {
        UserInfo user = Profile(1, 2, 0);
        user.RealTimeStamp = TimeUtil.GetTimeStamp(true) - 2000;
        user.SpeedUpTime = 50;
        StartWithSave(user, SavedCar(1, 1, 2, true));
        Run("tick 5.2");
        // The 50 boost seconds count double and the other 150 once: 250 × 50 / 5.5 ≈ 2,273.
        double collect = (50 * 2 + 150) * 50 / 5.5;
        Assert.Equal("2,273", Find("SecPage/Collect(Clone)/gold").GetComponent<Text>().text);
        AndroidJavaObject.Fail = true;
        Run("collect double");
        // A failed ad pays nothing and shows a retry tip.
        Assert.Equal("广告加载失败,请稍后重试", Tip());
        Assert.Equal(0, User.getGold());
        AndroidJavaObject.Fail = false;
        Run("collect double", "collect close");
        Assert.Contains("ShowAd 7", AndroidJavaObject.Calls);
        Assert.Equal(collect * 2, User.getGold(), 2);
        Run("tick 2.1");
        Assert.Null(Find("SecPage/Collect(Clone)"));
    }
}
