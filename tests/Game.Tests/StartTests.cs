/*
 * Covers the game's start: the scene objects and managers it builds, the title panel with its
 * buttons and opening music, the Escape key's confirm box before quitting, and the Android
 * helper's results when not running on a device.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Issue: the start to the title screen, the quit box and the Android bridge off-device.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void StartBuildsTheSceneAndOpensTheTitle()
    {
        Assert.NotNull(GameObject.Find("Main Camera").GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>());
        Assert.NotNull(MSingleton<GameMainManager>.Ins.mUICamera);
        Assert.NotNull(MSingleton<LanguageManger>.Ins.mUiLanData);
        Assert.True(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.MainPanel));
        Assert.True(MSingleton<UIManager>.Ins.IsTop(PanelName.MainPanel));
    }

    [Fact]
    public void TitleShowsStartSettingsPrivacyAndPlaysBgm0()
    {
        var screen = Play("show");
        Assert.Contains("BtnStart", screen);
        Assert.Contains("\"Start\"", screen);
        Assert.Contains("BtnSetting", screen);
        Assert.Contains("BtnPrivace", screen);
        Assert.DoesNotContain("BtnLv", screen);
        Assert.Contains("BGM0", Play("show audio"));
        // The privacy button opens its page through OpenURL, which appears in the text Play
        // returns.
        Assert.Contains("OpenURL http://www.studio.example/privacy.html", Play("click BtnPrivace"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Play("key Escape");
        var screen = Play("show");
        Assert.Contains("TipBoxPanel", screen);
        // The quit text is read through the language manager, so the check holds in whichever
        // language is set.
        Assert.Contains(MSingleton<LanguageManger>.Ins.GetUIText("退出游戏说明"), screen);
        Assert.Contains("BtnCancle", screen);
        // The quit box offers BtnCancle and BtnSure but no BtnBack; cancel just closes it.
        Assert.DoesNotContain("BtnBack", screen);

        Play("click BtnCancle");
        Assert.False(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.TipBoxPanel));

        Play("key Escape");
        Assert.Contains("Quit", Play("click BtnSure"));
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void AndroidBridgeTakesItsOffDeviceBranches()
    {
        // Off the device, the call returns the method name followed by "---Not Correct Platform",
        // and the base call returns false.
        Assert.Equal("getId---Not Correct Platform", AndroidHelper.CallReturnFuncInOther("getId"));
        Assert.False(AndroidHelper.CallFuncInBase("share", "text"));
    }
}
