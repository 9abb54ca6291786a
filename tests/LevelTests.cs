/*
 * Tests levelling up by merging. Each test saves a profile one merge short of a level, drags two
 * level-1 cars together, then checks level, exp, rewards and the dialogs that open.
 */
using System.Reflection;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void LevelUpToTenOpensASpaceAndALightAndEndsTheFullRoadBonus()
    {
        UserInfo user = Profile(1, 3, 0);
        user.Exp = 6;
        // Car 3 is on the road at Lv3, so before the merge the single light is full and the bonus
        // shows.
        StartWithSave(user, SavedCar(1, 1, 1), SavedCar(2, 2, 1), SavedCar(3, 3, 3, true));
        Assert.Contains("full road bonus", Screen);
        Run("drag 1 2");
        Assert.Equal(2, User.getLv());
        Assert.Equal(0, User.getExp());
        Assert.NotNull(Find("SecPage/LvUp(Clone)"));
        Assert.True(View.m_CarPark[6].activeSelf);
        Assert.Equal(7, View.m_CarPark[6].GetComponent<ParkSpace>().m_ParkSpaceId);
        Assert.Contains("lights 1/2 | brand 1/2", Screen);
        // The bonus flag is private, so it is read by reflection.
        Assert.False((bool)typeof(GameView).GetField("m_IsBonus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View));
        Assert.Equal("19  每秒", View.m_SecondGold.text);
    }

    [Fact]
    public void LevelUpPastTenPaysGold()
    {
        UserInfo user = Profile(10, 5, 0);
        user.Exp = 78;
        StartWithSave(user, SavedCar(1, 1, 1), SavedCar(2, 2, 1));
        Run("drag 1 2");
        Assert.Equal(11, User.getLv());
        // 2798 / 20 = 139.9 gold, shown rounded as 140; 2798 is the level-5 price the shop test
        // lists.
        Assert.Equal(2798 / 20.0, User.getGold(), 3);
        Assert.Equal("140", Find("SecPage/LvUp_Gold(Clone)/background/gold").GetComponent<Text>().text);
        Assert.Equal(10, View.m_StartList.Count);
        Assert.Null(Find("SecPage/LvUp(Clone)"));
    }

    [Fact]
    public void LevelUpAndTipsDialogsGoOnClose()
    {
        UserInfo user = Profile(1, 1, 0);
        user.Exp = 6;
        StartWithSave(user, SavedCar(1, 1, 1), SavedCar(2, 2, 1));
        // The one-second tick lets the merge finish, so the unlock dialog is on screen as well.
        Run("drag 1 2", "tick 1");
        Assert.Contains("dialog LvUp\n", Screen);
        Assert.Contains("dialog UnlockCar\n", Screen);
        // One close per dialog; both must be gone afterwards.
        Run("close", "close");
        Assert.DoesNotContain("dialog LvUp", Screen);
        Assert.DoesNotContain("dialog UnlockCar", Screen);

        int closed = 0;
        // Only the close callback counts, to show that the close command calls it exactly once.
        ControlsBase<PopDialogControl>.Instance.popTipsDialog("text", () => { }, () => closed++);
        Run("close");
        Assert.Equal(1, closed);
        Assert.DoesNotContain("dialog TipsDialog", Screen);
    }
}
