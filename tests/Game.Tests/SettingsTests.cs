/*
 * Checks the settings panel and the managers under it: volume sliders change and save the music
 * and sound volumes, the language choice changes the UI texts, and both survive a restart. The
 * language manager's lookups are also tested directly, including their fallbacks and a dictionary
 * rebuilt from made-up data. The audio manager's volume setters are checked for clamping.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue: settings (sound volumes and language) and the rules under them.</summary>
public class SettingsTests : GameTest
{
    [Fact]
    public void SettingsChangeVolumesAndLanguageAndKeepThem()
    {
        var screen = Play("click BtnSetting", "show");
        Assert.Contains("InMain", screen);
        Assert.DoesNotContain("InMission", screen);
        Assert.Contains("Slider_music slider=1", screen);

        // Setting the music slider to 0.3 gives BGM0 a volume of 0.3; the sound slider at 0.5 sets
        // the volume of a click played afterwards.
        Assert.Contains("BGM0 volume=0.3", Play("slide Slider_music 0.3", "show audio"));
        Play("slide Slider_sound 0.5");
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.click);
        Assert.Contains("click volume=0.5", Play("show audio"));

        screen = Play("click BtnLanguageMain", "click BtnChinese", "show");
        Assert.Contains("TextStart \"开始游戏\"", screen);
        Assert.Contains("TextNowLanMain \"简体中文\"", screen);
        Assert.DoesNotContain("PartLan", screen);
        // The language part is hidden after choosing, but the Chinese button keeps its selected
        // mark.
        Assert.NotNull(Host.UIRoot.Find("Bottom/SettingPanel/PartLan/BtnGroup/BtnChinese/SelectedEffect"));

        Play("click BtnBack");
        Assert.False(MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.SettingPanel));
        Assert.True(MSingleton<UIManager>.Ins.IsTop(PanelName.MainPanel));

        Restart();
        screen = Play("click BtnSetting", "show");
        Assert.Contains("Slider_music slider=0.3", screen);
        Assert.Contains("Slider_sound slider=0.5", screen);
        Assert.Contains("TextStart \"开始游戏\"", screen);
        Assert.Contains("BGM0 volume=0.3", Play("show audio"));
    }

    [Fact]
    public void LanguageManagerRules()
    {
        var mgr = MSingleton<LanguageManger>.Ins;
        Assert.Equal(LanguageType.English, mgr.nowType);
        // Unknown keys, a negative id and an unknown text id all return an empty string rather
        // than throwing.
        Assert.Equal("", mgr.GetUIText("no such key"));
        Assert.Equal("", mgr.GetUIText(-5));
        Assert.Equal("", mgr.GetText(12345));

        var data = ScriptableObject.CreateInstance<UILanguageData>();
        data.param.Add(new UILanguageData.Param { id = 1, Key = "k", English = "one\\ntwo", Chinese = "c", Japanese = "j" });
        data.param.Add(new UILanguageData.Param { id = 2, Key = "k", English = "second", Chinese = "c2", Japanese = "j2" });
        mgr.mUiLanData = data;
        // Both dictionaries are cleared before the private InitUILanDic is invoked through
        // reflection, so only the two test entries are in them.
        mgr.mIdDic.Clear();
        mgr.mKeyDic.Clear();
        typeof(LanguageManger).GetMethod("InitUILanDic", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mgr, null);
        // Both entries use key "k", and the lookup returns the first one's English text, with its
        // escaped "\n" turned into a real line break.
        Assert.Equal("one\ntwo", mgr.GetUIText("k"));
        Assert.Equal("second", mgr.GetUIText(2));
        Assert.Equal("j", mgr.GetUIText("k", LanguageType.Japanes));
    }

    [Fact]
    public void VolumesAreClampedToZeroOne()
    {
        // With the sound switched off, a sound played on an object stays silent too.
        PlayerPrefs.SetInt("Sound", 0);
        Restart();
        MSingleton<AudioManager>.Ins.PlaySoundWithObj(Host.UIRoot.gameObject, AudioName.click);
        Assert.DoesNotContain("click", Play("show audio"));

        var audio = MSingleton<AudioManager>.Ins;
        // 1.5 is clamped to 1 and -0.5 to 0, and the clamped sound volume is what is saved under
        // Sound_volume.
        audio.SetBgmVolume(1.5f);
        audio.SetSoundVolumeNow(-0.5f);
        Assert.Equal(1f, audio.BgmVolume);
        Assert.Equal(0f, audio.SoundVolume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("Sound_volume", 1));
    }
}
