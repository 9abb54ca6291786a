/*
 * Covers the parking lot and the road. Tests buy cars into empty spaces and drag them to move,
 * swap and merge. They send cars onto the road, recall them and check lap and sell payouts. They
 * also walk the tutorial's step gating and check gold formatting. Each save fixes the exact cars
 * and gold, so the expected numbers follow from the game's prices and income rates as traced at
 * each step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ParkTests : GameTest
{
    [Fact]
    public void BuyTakesGoldAtRisingPrices()
    {
        StartWithSave(Profile(1, 1, 1000));
        Run("buy", "buy", "buy");
        // Each buy costs 10% more than the last (100, 110, 121), leaving 669; the next price,
        // 133.1, shows as 133.
        Assert.Equal(1000 - 100 - 110 - 121, User.getGold(), 2);
        Assert.Equal("133", View.m_BuyCarNeedGold.text);
        Assert.Contains("park: 1[Lv1] 2[Lv1] 3[Lv1] 4[-]", Screen);
        Assert.Equal(3, User.getBuyCarCount()[0]);
    }

    [Fact]
    public void BuyIsRefusedWithoutGoldOrSpace()
    {
        StartWithSave(Profile(1, 1, 50));
        Run("buy");
        Assert.Equal("金币不足", Tip());
        Assert.Null(CarIn(1));

        Restart(false);
        // Six saved cars fill every space, so buy is refused and gold stays at 1000.
        StartWithSave(Profile(1, 1, 1000), SavedCar(1, 1, 1), SavedCar(2, 2, 1), SavedCar(3, 3, 1), SavedCar(4, 4, 1), SavedCar(5, 5, 1), SavedCar(6, 6, 1));
        Run("buy");
        Assert.Equal("没有更多空间", Tip());
        Assert.Equal(1000, User.getGold());
    }

    [Fact]
    public void DragMovesSwapsAndMerges()
    {
        StartWithSave(Profile(1, 1, 0), SavedCar(1, 1, 1), SavedCar(2, 2, 2), SavedCar(3, 3, 1));
        Run("drag 1 4");
        Assert.Null(CarIn(1));
        Assert.Equal(4, CarIn(4).m_ParkSpaceId);
        // Dropping a car onto a car of another level swaps the two.
        Run("drag 4 2");
        Assert.Equal(1, CarIn(2).m_CarId);
        Assert.Equal(2, CarIn(4).m_CarId);
        Assert.Equal(4, CarIn(4).m_ParkSpaceId);

        // Car 3 (Lv1) onto car 1 (Lv1) merges into a Lv2 priced 230 and adds 2 exp; the tick lets
        // the merge finish and unlock level 2.
        Run("drag 3 2", "tick 1");
        Assert.Null(CarIn(3));
        Assert.Equal(2, CarIn(2).m_CarLv);
        Assert.Equal(230, CarIn(2).m_CarPrice);
        Assert.Equal(2, User.getExp());
        Assert.Equal(2, User.getUnlockCarLv());
        Assert.Equal("Car_Parking_2", Find("SecPage/UnlockCar(Clone)/background/car").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MergedCarThatLeavesItsSpaceWithinTheMergeStillLevelsUp()
    {
        StartWithSave(Profile(1, 1, 0), SavedCar(1, 1, 1), SavedCar(2, 2, 1), SavedCar(3, 3, 2), SavedCar(5, 5, 3));
        // The merged car is dragged from 2 to 4 before the tick, yet the level-up still lands on
        // it in its new space.
        Run("drag 1 2", "drag 2 4", "tick 1");
        Assert.Equal("Car_Parking_2", CarIn(4).GetComponent<Image>().sprite.name);
        Assert.Equal(1f, CarIn(4).GetComponent<Image>().color.a);
        Assert.Equal(2, User.getUnlockCarLv());

        // Lv2 onto Lv2 at space 4 makes Lv3, then Lv3 onto the Lv3 at space 5 makes Lv4; unlock
        // jumps to 4 with a single unlock dialog.
        Run("close", "drag 3 4", "drag 4 5", "tick 1");
        Assert.Equal(4, User.getUnlockCarLv());
        Assert.Single(Screen.Split('\n'), line => line == "dialog UnlockCar");
    }

    [Fact]
    public void TopLevelMergeIsRefusedAndOtherDropsPutTheCarBack()
    {
        // Two Lv30 cars can't merge, so the drag is refused with a tip and both stay.
        StartWithSave(Profile(1, 30, 0), SavedCar(1, 1, 30), SavedCar(2, 2, 30));
        Run("drag 1 2");
        Assert.Equal("已达到最高级", Tip());
        Assert.Contains("park: 1[Lv30] 2[Lv30]", Screen);
        // Dropping a car on its own space puts it back at local (0, 20), opaque, and clears the
        // drag state.
        Run("drag 1 1", "tick 0.1");
        Assert.Equal(new Vector3(0, 20), CarIn(1).transform.localPosition);
        Assert.Equal(1f, CarIn(1).GetComponent<Image>().color.a);
        Assert.Equal(0, View.m_PickCarId);
        Assert.False(View.m_IsDrag);
    }

    [Fact]
    public void RunFillsTheLightsAndRecallEmptiesThem()
    {
        StartWithSave(Profile(2, 2, 0), SavedCar(1, 1, 1), SavedCar(2, 2, 2), SavedCar(3, 3, 1));
        Run("run 1");
        Assert.Contains("road: RoadCar_1 | lights 1/2 | brand 1/2", Screen);
        // A Lv1 car on the road earns 25 / 5.75 ≈ 4.35 gold a second.
        Assert.Equal(25 / 5.75, User.getSecondGold(), 4);
        Run("run 2");
        // With both lights full the bonus adds 10%: (25 / 5.75 + 50 / 5.5) × 1.1 ≈ 14.8, shown as
        // 15.
        Assert.Contains("lights 2/2 | full road bonus +10%", Screen);
        Assert.Equal("15  每秒", View.m_SecondGold.text);
        // Both lights are taken, so a third car is refused and stays parked.
        Run("run 3");
        Assert.Equal("没有更多空间", Tip());
        Assert.False(CarIn(3).m_IsRun);

        Run("tap 1", "tick 0.4");
        Assert.Contains("park: 1[Lv1] 2[Lv2 run] 3[Lv1]", Screen);
        Assert.Contains("road: RoadCar_2 | lights 1/2 | brand 1/2", Screen);
        // After car 1 is recalled only the Lv2 car runs, at 50 / 5.5 ≈ 9.1 shown as 9, and the
        // bonus ends.
        Assert.Equal("9  每秒", View.m_SecondGold.text);
    }

    [Fact]
    public void LapPaysByLevelAtTheGoalOnly()
    {
        StartWithSave(Profile(1, 3, 0), SavedCar(1, 1, 3, true));
        // A lap by a Lv3 car pays 100 and shows that amount in the AddGold popup.
        Run("lap");
        Assert.Equal(100, User.getGold());
        Assert.Equal("100", Find("AddGold(Clone)/num").GetComponent<Text>().text);

        RoadCar car = View.m_CarRoad.GetComponentsInChildren<RoadCar>()[0];
        // Hitting a collider on the recycle object instead of the goal pays nothing.
        car.gameObject.SendMessage("OnTriggerEnter2D", View.m_Recycl.gameObject.AddComponent<Collider2D>());
        Assert.Equal(100, User.getGold());
    }

    [Fact]
    public void SellPaysHalfThePrice()
    {
        StartWithSave(Profile(1, 1, 0), SavedCar(1, 1, 1));
        Run("sell 1");
        Assert.Equal(50, User.getGold());
        Assert.Null(CarIn(1));
        Assert.Empty(ControlsBase<CarControl>.Instance.m_dictCarObj);
    }

    [Fact]
    public void TutorialWalksThroughBuyMergeRunLapAndRecall()
    {
        Restart();
        // Six seconds lets the loading screen pass before the first guided buy.
        Run("tick 6", "buy");
        Run("drag 1 3");
        // During the tutorial only the guided action is accepted, so this drag is refused.
        Assert.Equal("请先完成新手引导", Tip());
        Assert.Null(CarIn(3));
        Run("buy");
        Assert.Equal(2, User.getGuideStep());
        Assert.Contains("guide: hand moving, now near space 2", Screen);
        // At step 2 the guide waits for a merge, so buy, sell and run change neither the step nor
        // space 3.
        Run("buy", "sell 1", "run 1");
        Assert.Null(CarIn(3));
        Assert.Equal(2, User.getGuideStep());

        Run("drag 2 1", "tick 1");
        Assert.Equal(3, User.getGuideStep());
        Assert.Equal(2, CarIn(1).m_CarLv);
        // At step 3 selling the merged car is refused.
        Run("sell 1");
        Assert.NotNull(CarIn(1));
        Run("run 1");
        Assert.Equal(4, User.getGuideStep());
        Run("lap");
        Assert.Equal(5, User.getGuideStep());
        Assert.Contains("guide: tap space 1", Screen);
        // Recalling the car at step 5 ends the tutorial at step 7 and removes the guide.
        Run("tap 1", "tick 0.1");
        Assert.Equal(7, User.getGuideStep());
        Assert.DoesNotContain("guide", Screen);
        // 300 starting gold − 100 − 110 for the two guided buys + 50 gives 240.
        Assert.Equal(300 - 100 - 110 + 50, User.getGold(), 2);
    }

    [Fact]
    public void TutorialGoesOnAfterARestart()
    {
        Restart();
        Run("tick 6", "buy");
        // The tutorial step survives each restart, so the guide resumes where it left off.
        Restart();
        Run("buy");
        Assert.NotNull(CarIn(2));
        Assert.Contains("guide: hand moving, now near space 2", Screen);
        Run("drag 2 1", "tick 1");
        Restart();
        Assert.Contains("guide: hand moving, now near space 1", Screen);
        Run("run 1");
        Assert.Equal(4, User.getGuideStep());
    }

    [Fact]
    public void GoldIsShownInFullUpToAMillionThenShortened()
    {
        Restart();
        Assert.Equal("1,000,000", View.GoldConversion(1e6));
        // Above a million the value is divided by 1,000 and tagged K, so 1,000,001 shows as
        // 1,000K; larger values move on to M and T with the same four-digit lead.
        Assert.Equal("1,000K", View.GoldConversion(1000001));
        Assert.Equal("2,500M", View.GoldConversion(2.5e9));
        Assert.Equal("3,500T", View.GoldConversion(3.5e15));
    }
}
