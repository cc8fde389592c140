/*
 * Checks rules the other tests lean on. UIManager keeps a closed panel for reuse until it is
 * destroyed, and tracks each panel's layer and which panel is on top. The panel drawn highest
 * takes the pointer. EventDispatcher reaches every listener even when one of them fires another
 * event. PlayerPrefs survive a Restart.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Issue: the rules the framework rests on (UIManager, EventDispatcher, PlayerPrefs).</summary>
public class FrameworkTests : GameTest
{
    [Fact]
    public void UIManagerCachesPanelsAndKeepsLayersAndTop()
    {
        var ui = MSingleton<UIManager>.Ins;
        var first = ui.Open(PanelName.SettingPanel);
        ui.Close(PanelName.SettingPanel);
        Assert.False(ui.IsPanelOpen(PanelName.SettingPanel));
        // Close only deactivates the panel's object and keeps it cached, so the next Open returns
        // the same instance.
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, ui.Open(PanelName.SettingPanel));
        Assert.True(ui.IsTop(PanelName.SettingPanel));

        var tip = ui.Open(PanelName.TipBoxPanel, PanelRootLv.Top, "text");
        Assert.Equal("Top", tip.transform.parent.name);
        // With no layer given, Open puts the panel under Bottom.
        Assert.Equal("Bottom", first.transform.parent.name);
        Assert.True(ui.IsTop(PanelName.TipBoxPanel));
        ui.Close(PanelName.TipBoxPanel);
        // Closing the top panel makes the panel opened before it the top again.
        Assert.True(ui.IsTop(PanelName.SettingPanel));

        ui.CloseWithDestroy(PanelName.SettingPanel);
        // Unity destroys objects at the end of a frame, so a frame must run before the check. The
        // == uses Unity's comparison for destroyed objects, which a plain null assert would not
        // see.
        Engine.Frame();
        Assert.True(first == null);
        Assert.NotSame(first, ui.Open(PanelName.SettingPanel));
    }

    [Fact]
    public void APanelDrawnAboveTheObjectTakesThePointer()
    {
        City();
        // Every panel under UIRoot is above the map.
        UI.Open(PanelName.LoadingPanel, PanelRootLv.Top);
        Assert.Contains("click went to UIRoot/Top/LoadingPanel, which covers Garage", Play("click Garage"));
        Assert.False(UI.IsPanelOpen(PanelName.UIStoryPanel));
        UI.Close(PanelName.LoadingPanel);

        // On one layer, the panel opened later is above, also when it was built first.
        UI.Open(PanelName.SettingPanel);
        UI.Close(PanelName.SettingPanel);
        UI.Open(PanelName.TipBoxPanel, "text");
        // SettingPanel was built before TipBoxPanel but is reopened after it, so SettingPanel is
        // the later one and must cover TipBoxPanel's BtnSure.
        UI.Open(PanelName.SettingPanel);
        Assert.Contains("up went to UIRoot/Bottom/SettingPanel/Bg, which covers BtnSure", Play("down BtnSure", "up BtnSure"));
        Assert.True(UI.IsPanelOpen(PanelName.TipBoxPanel));

        // A higher layer is above a lower one, whatever the order.
        UI.Open(PanelName.TipBoxPanel, PanelRootLv.Top, "text");
        UI.Open(PanelName.SettingPanel);
        Assert.Contains("drag went to UIRoot/Top/TipBoxPanel/Bg, which covers BtnBack", Play("drag SettingPanel/BtnBack 10 0"));
        Assert.True(UI.IsPanelOpen(PanelName.SettingPanel));
        // With nothing above it, TipBoxPanel's own button gets the click, and no "went to" line is
        // printed.
        Assert.DoesNotContain("went to", Play("click TipBoxPanel/BtnBack"));
        Assert.False(UI.IsPanelOpen(PanelName.TipBoxPanel));
    }

    [Fact]
    public void EventDispatcherReachesEveryListenerAndNestedTriggers()
    {
        var heard = new List<string>();
        System.Action<int> a = n => heard.Add("a" + n);
        // b triggers inner while outer is still being dispatched.
        System.Action<int> b = n => { heard.Add("b" + n); EventDispatcher.Trigger("inner"); };
        System.Action inner = () => heard.Add("inner");
        EventDispatcher.Add("outer", a);
        EventDispatcher.Add("outer", b);
        EventDispatcher.Add("inner", inner);
        EventDispatcher.Trigger("outer", 1);
        EventDispatcher.Remove("outer", a);
        // Removing a listener that is already gone must not log an error, since Dispose fails the
        // test on any error.
        EventDispatcher.Remove("outer", a);
        EventDispatcher.Trigger("outer", 2);
        // Trace: outer 1 calls a and then b, and b's nested trigger runs inner before outer
        // returns. Outer 2 reaches only b.
        Assert.Equal(new[] { "a1", "b1", "inner", "b2", "inner" }, heard);
    }

    [Fact]
    public void PlayerPrefsSurviveARestart()
    {
        PlayerPrefs.SetInt("Player_nowPlayLv", 1);
        PlayerPrefs.SetFloat("Music_volume", 0.25f);
        PlayerPrefs.SetString("Player_records_1", "[]");
        Restart();
        // Each default differs from the stored value, so a pass shows that the value was read back
        // from the saved data.
        Assert.Equal(1, PlayerPrefs.GetInt("Player_nowPlayLv", 0));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Music_volume", 1));
        Assert.Equal("[]", PlayerPrefs.GetString("Player_records_1", ""));
    }
}
