/*
 * Covers the timed road events. A pig appears after about 15 seconds, pays for five taps, then
 * breaks and shows an ad a little later, or leaves if ignored. A speed-up brings a different pig.
 * A gift car lands in an empty parking space, fades in and opens when tapped, and is not placed at
 * all when no space is free.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : GameTest
{
    [Fact]
    public void PigPaysForFiveTapsThenBreaksAndShowsAnAd()
    {
        StartWithSave(Profile(1, 1, 0));
        // No pig at 14.9 seconds but one at 15.1 puts its arrival between those times.
        Run("tick 14.9");
        Assert.DoesNotContain("pig:", Screen);
        Run("tick 0.2");
        Assert.Contains("pig: Pig on the road", Screen);
        for (int i = 0; i < 5; i++)
        {
            double gold = User.getGold();
            Run("pig");
            // Each tap pays between 100/109 and 100/90 gold, with a small tolerance at the top, so
            // the amount varies within that band.
            Assert.InRange(User.getGold() - gold, 100 / 109.0, 100 / 90.0 + 0.001);
        }
        Assert.DoesNotContain("pig:", Screen);
        Assert.DoesNotContain("ShowAd 4", AndroidJavaObject.Calls);
        // The ad comes about two seconds after the last tap, not at once.
        Run("tick 2.1");
        Assert.Contains("ShowAd 4", AndroidJavaObject.Calls);
    }

    [Fact]
    public void PigLeftAloneGoesAndSpeedUpBringsTheOtherPig()
    {
        StartWithSave(Profile(1, 1, 0));
        Run("tick 15.1");
        Assert.Contains("pig: Pig on the road", Screen);
        Run("tick 19");
        Assert.DoesNotContain("pig:", Screen);

        Run("speedup");
        View.PigBonus();
        Assert.Contains("pig: SpeedUpPig on the road", Screen);
    }

    [Fact]
    public void GiftCarLandsInTheFirstEmptySpaceAndOpensOnTap()
    {
        StartWithSave(Profile(1, 12, 0), SavedCar(1, 1, 1));
        // The gift arrives between 45.9 and 46.1 seconds. It starts fully transparent and is fully
        // shown a second after the first tap.
        Run("tick 45.9");
        Assert.Null(CarIn(2));
        Run("tick 0.2");
        Assert.InRange(CarIn(2).m_CarLv, 4, 5);
        Assert.Equal(0f, CarIn(2).GetComponent<Image>().color.a);
        Run("gift", "tick 1");
        Assert.Equal(1f, CarIn(2).GetComponent<Image>().color.a);
        Assert.Contains("gift box\n", Screen);

        Run("gift");
        Assert.Contains("gift box (falling)", Screen);
        Run("tick 1.1");
        Assert.DoesNotContain("gift box", Screen);
        Assert.NotNull(Find("CarPark/Box_Open_Effect_01(Clone)"));
    }

    [Fact]
    public void GiftCarNeedsAnEmptySpace()
    {
        StartWithSave(Profile(1, 1, 0), SavedCar(1, 1, 1), SavedCar(2, 2, 1), SavedCar(3, 3, 1), SavedCar(4, 4, 1), SavedCar(5, 5, 1), SavedCar(6, 6, 1));
        // With six cars saved, GiftCar finds no empty space, so the car count stays at six and no
        // gift is created.
        View.GiftCar();
        Assert.Equal(6, ControlsBase<CarControl>.Instance.m_dictCarObj.Count);
        Assert.Null(Find("CarPark/Gift(Clone)"));
    }
}
