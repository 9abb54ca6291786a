/*
 * Tests the car shop: when it may open, how each level is listed with its price, lock and free
 * offer, and buying cars and the ad-backed free car.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void ShopIsRefusedInTheTutorialAndBeforeLevelSix()
    {
        Restart();
        Run("shop");
        Assert.Equal("请先完成新手引导", Tip());
        Restart(false);
        StartWithSave(Profile(1, 5, 0));
        Run("shop");
        Assert.Equal("解锁6级车后开放", Tip());
        Assert.Null(Find("SecPage/Shop(Clone)"));
    }

    [Fact]
    public void ShopListsBuysAndGivesAFreeCar()
    {
        // An unlock level of 8 passes the level-six gate.
        StartWithSave(Profile(3, 8, 100000));
        Run("shop");
        Assert.Contains("ShowAd 2", AndroidJavaObject.Calls);
        string screen = Screen;
        Assert.Contains("  1: 100\n", screen);
        Assert.Contains("  2: 230 [free]\n", screen);
        Assert.Contains("  4: 1,217\n", screen);
        Assert.Contains("  5: 2,798 covered, unlock at 9\n", screen);
        Assert.Contains("  9: 78,311 locked covered, unlock at 13\n", screen);
        Assert.Contains("  27: 254,052M locked covered, unlock at ?", screen);

        // Two Lv3 buys cost 1,111 together, and the next price of 640 keeps the 10% rise per
        // purchase.
        Run("shopbuy 3", "shopbuy 3");
        Assert.Contains("dialog Shop: 98,889", Screen);
        Assert.Contains("  3: 640\n", Screen);
        Run("shopfree 2");
        Assert.Contains("ShowAd 3", AndroidJavaObject.Calls);
        // The free car goes to space 3, the first empty one after the two buys, at price 0 and
        // with no gold taken.
        Assert.Equal(2, CarIn(3).m_CarLv);
        Assert.Equal(0, CarIn(3).m_CarPrice);
        Assert.Equal(98889, User.getGold(), 0);
        Assert.Contains("  2: 230 [free]\n", Screen);
        // A covered level can't be bought, so space 4 stays empty.
        Run("shopbuy 5");
        Assert.Null(CarIn(4));
    }

    [Fact]
    public void FreeCarIsOfferedOnlyWhileASpaceIsEmpty()
    {
        StartWithSave(Profile(1, 8, 0), SavedCar(1, 1, 1), SavedCar(2, 2, 1), SavedCar(3, 3, 1), SavedCar(4, 4, 1), SavedCar(5, 5, 1), SavedCar(6, 6, 1));
        Run("shop");
        // With all six spaces full, no [free] offer appears.
        Assert.DoesNotContain("[free]", Screen);
    }

    [Fact]
    public void ShopClosesAndOpensAgain()
    {
        StartWithSave(Profile(3, 8, 0));
        Run("shop", "shopclose");
        Assert.Null(Find("SecPage/Shop(Clone)"));
        Run("shop");
        // Reopening makes a single ShopView, and that view is also the registered Instance.
        Assert.Single(Find("SecPage").GetComponentsInChildren<ShopView>());
        Assert.Same(ViewBase<ShopView>.Instance, Find("SecPage/Shop(Clone)").GetComponent<ShopView>());
    }
}
