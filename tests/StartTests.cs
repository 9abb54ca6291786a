/*
 * Tests a brand-new player's first seconds: starting gold and price, the empty park, the loading
 * screen, and what changes once it passes.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewPlayerStartsWithLoadingAndNothingToCollect()
    {
        Restart();
        Assert.StartsWith("gold 300 | income 0  每秒 | Lv 1 exp 0% | buy 100", Screen);
        Assert.Contains("park: 1[-] 2[-] 3[-] 4[-] 5[-] 6[-]\n", Screen);
        Assert.Single(View.m_StartList);
        Assert.Contains("guide: buy button", Screen);
        Assert.NotNull(Find("SecPage/Loading(Clone)"));
        Assert.False(View.m_Shrink.activeSelf);

        // The first tick shows the menu; after about 5.2 s loading closes, ShowAd 1 is recorded
        // and nothing is offered to collect.
        Run("tick 0.1");
        Assert.True(View.m_Shrink.activeSelf);
        Run("tick 5.1");
        Assert.Null(Find("SecPage/Loading(Clone)"));
        Assert.Contains("ShowAd 1", AndroidJavaObject.Calls);
        Assert.Null(Find("SecPage/Collect(Clone)"));
    }
}
