/*
 * Covers the menu, the settings and the dialog helpers. It tests the slide-out menu and its
 * tutorial block, the sound and vibration switches and the tip queue. It also tests the
 * PopDialogControl helpers that build dialogs under SecPage, and ViewBase.OpenView. Most tests
 * drive the game through Player commands, then inspect the scene tree, component values or the
 * calls recorded on AndroidJavaObject and Handheld.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    PopDialogControl Dialogs => ControlsBase<PopDialogControl>.Instance;

    [Fact]
    public void MenuIsRefusedInTheTutorialThenOpensAndCloses()
    {
        Restart();
        // A fresh profile is still in the tutorial, so the menu stays closed and the tutorial tip
        // is shown.
        Run("tick 0.2", "menu");
        Assert.Equal("请先完成新手引导", Tip());
        Assert.Contains("menu closed", Screen);

        // Restart(false) leaves no Player, so StartWithSave can write a finished-tutorial profile
        // first.
        Restart(false);
        StartWithSave(Profile(1, 1, 0));
        // Opening the menu records ShowAd 5 and slides its background to x = 288 within half a
        // second; a second menu command slides it back to 0.
        Run("tick 0.2", "menu", "tick 0.5");
        Assert.Contains("ShowAd 5", AndroidJavaObject.Calls);
        Assert.Equal(288, View.m_Shrink.transform.Find("background").localPosition.x, 2);
        Run("menu", "tick 0.5");
        Assert.Equal(0, View.m_Shrink.transform.Find("background").localPosition.x, 2);
    }

    [Fact]
    public void SoundSwitchSetsTheVolumesAndIsSaved()
    {
        StartWithSave(Profile(1, 1, 0));
        Run("tick 0.2", "sound");
        // Switching sound off zeroes the stored setting and the volume of every AudioSource under
        // AudioManager.
        Assert.Equal(0f, GameSet.m_toggleMusicEffect);
        Assert.All(GameObject.Find("AudioManager").GetComponentsInChildren<AudioSource>(), source => Assert.Equal(0f, source.volume));
        Run("buy");
        // After a buy and a new session the switch still reads off, so the setting carries across
        // the restart.
        Restart();
        Run("tick 0.2");
        Assert.Contains("sound off", Screen);
        Run("sound");
        Assert.Equal(1f, GameSet.m_toggleMusicEffect);
        Assert.All(GameObject.Find("AudioManager").GetComponentsInChildren<AudioSource>(), source => Assert.Equal(1f, source.volume));
        Assert.Contains("sound on", Screen);
    }

    [Fact]
    public void VibrationOnlyWhileSwitchedOn()
    {
        StartWithSave(Profile(1, 1, 0));
        Run("tick 0.2");
        View.Vibration();
        // VibrateCount rises only while vibration is on: 1, still 1 after switching off, 2 after
        // switching on again.
        Assert.Equal(1, Handheld.VibrateCount);
        Run("vibration");
        View.Vibration();
        Assert.Equal(1, Handheld.VibrateCount);
        Assert.Contains("vibration off", Screen);
        Run("vibration");
        View.Vibration();
        Assert.Equal(2, Handheld.VibrateCount);
    }

    [Fact]
    public void TipsShowOneAtATimeAndFade()
    {
        Restart();
        Dialogs.popTipsView("a");
        // The second tip replaces the first, so one TipsView is left, with text b.
        Dialogs.popTipsView("b");
        Run("tick 0.1");
        Assert.Single(Find("SecPage").GetComponentsInChildren<TipsView>());
        Assert.Equal("b", Tip());
        // The tip is still shown after 1.1 s and is gone by 1.5 s.
        Run("tick 1");
        Assert.Equal("b", Tip());
        Run("tick 0.4");
        Assert.Null(Tip());
    }

    [Fact]
    public void SecPageDialogsWireTheirButtons()
    {
        Restart();
        int button = 0, other = 0;
        // An empty prefab path yields null.
        Assert.Null(Dialogs.popSecPageDialog("", () => button++));
        GameObject dialog = Dialogs.popSecPageDialog("Prefab/Public/DialogueBox", () => button++);
        dialog.transform.Find("button").GetComponent<Button>().onClick.Invoke();
        dialog.transform.Find("button1").GetComponent<Button>().onClick.Invoke();
        // Clicking both buttons adds one, so in this overload the callback is on only one of them.
        Assert.Equal(1, button);

        dialog = Dialogs.popSecPageDialog("Prefab/Public/DialogueBox", "hello", () => button++, () => other++);
        Assert.Equal("hello", dialog.transform.Find("tip").GetComponent<Text>().text);
        dialog.transform.Find("button").GetComponent<Button>().onClick.Invoke();
        dialog.transform.Find("button1").GetComponent<Button>().onClick.Invoke();
        dialog.transform.Find("close").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, button);
        // Of the three clicks, one raises button (to 2) and two raise other (to 2).
        Assert.Equal(2, other);
        dialog = Dialogs.popSecPageDialog("Prefab/Public/DialogueBox", "hello", () => button++);
        Assert.Equal("hello", dialog.transform.Find("tip").GetComponent<Text>().text);
        dialog.transform.Find("button").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(3, button);

        Assert.Equal("DialogueBox(Clone)", Dialogs.popDialogueBox().name);
    }

    [Fact]
    public void TipsDialogShowsItsTextAndWiresSureAndClose()
    {
        Restart();
        int sure = 0, close = 0;
        Dialogs.popTipsDialog("text", () => sure++, () => close++);
        Transform dialog = Find("SecPage/TipsDialog(Clone)");
        Assert.Equal("text", dialog.GetComponent<TipsDialogView>().m_Content.text);
        dialog.Find("sure").GetComponent<Button>().onClick.Invoke();
        dialog.Find("close").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, sure);
        Assert.Equal(1, close);
        // Destroy takes effect only at the end of the frame, so a tick is needed before the second
        // dialog or Find could return the old one.
        Object.Destroy(dialog.gameObject);
        Run("tick 0.1");

        // A null sure callback is allowed, and close is still wired.
        Dialogs.popTipsDialog("text", null, () => close++);
        Find("SecPage/TipsDialog(Clone)/close").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, close);
    }

    [Fact]
    public void LoadingOpensAndClosesUnderSecPageCanvas()
    {
        Restart();
        Dialogs.OpenLoading();
        Transform canvas = GameObject.Find("SecPageCanvas").transform;
        Assert.NotNull(canvas.Find("loading(Clone)"));
        // CloseLoading destroys the clone, which is gone only after the next tick.
        Dialogs.CloseLoading();
        Run("tick 0.1");
        Assert.Null(canvas.Find("loading(Clone)"));
    }

    [Fact]
    public void OpenViewMakesTheViewOnceAndShowsItAgain()
    {
        Restart();
        AndroidHelper helper = ViewBase<AndroidHelper>.Instance;
        helper.gameObject.SetActive(false);
        // When an inactive instance exists, OpenView shows it again instead of making a new one.
        ViewBase<AndroidHelper>.OpenView("Prefab/Load/loading");
        Assert.True(helper.gameObject.activeSelf);
        Assert.Same(helper, ViewBase<AndroidHelper>.Instance);

        // After the world reset there is no instance, so OpenView loads the prefab and the new
        // clone becomes Instance.
        PlayerLoop.Reset();
        ViewBase<AndroidHelper>.OpenView("Prefab/Load/loading");
        Assert.True(ViewBase<AndroidHelper>.Instance != null);
        Assert.Equal("loading(Clone)", ViewBase<AndroidHelper>.Instance.name);
    }
}
