/*
 * Holds the localised text tables and the current language. Init builds an id lookup and a key
 * lookup from the global UI table, then restores and applies the saved language. Mission text goes
 * into a separate id lookup when a mission's data loads, and is cleared when it unloads. Lookups
 * return the string for the requested language with escaped newlines expanded, or an empty string
 * for an unknown id or key. Changing the language picks a font, broadcasts the change event and
 * saves the choice.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageManger : MSingleton<LanguageManger>
{
  public UILanguageData mUiLanData;

  public Dictionary<int, UILanguageData.Param> mIdDic;
  public Dictionary<string, UILanguageData.Param> mKeyDic;

  Dictionary<int, LanguageData.Param> mMissionIdDic;

  public LanguageType nowType;
  public Font nowFont;

  private Font defaultFont;

  public override void Init()
  {
    
    base.Init();
    var fontPrefab = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab,"EnglishFont");
    defaultFont = fontPrefab.GetComponent<FontLoadHelp>().font;
    mUiLanData = MSingleton<ResourceManager>.Ins.Load<UILanguageData>(ResType.Data,"UILanguageData");
    mIdDic = new Dictionary<int, UILanguageData.Param>();
    mKeyDic = new Dictionary<string, UILanguageData.Param>();
    mMissionIdDic = new Dictionary<int, LanguageData.Param>();
    InitUILanDic();

    // A stored None is replaced by English before being applied.
    var saveType = (LanguageType)PlayerPrefs.GetInt("Language",0);

    if(saveType == LanguageType.None)
      saveType = LanguageType.English;

    ChangeLanguageType(saveType);
  }

  public void ChangeLanguageType(LanguageType type)
  {
    // Returning on the same type means no event is sent and nothing is saved.
    if (type == nowType)
      return;

    nowType = type;

    // Only English reloads its font prefab; every other language uses the font cached in Init.
    if (type == LanguageType.English)
    {
       var prefab = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab,"EnglishFont");
      nowFont = prefab.GetComponent<FontLoadHelp>().font;
    }else
      nowFont = defaultFont;

    EventDispatcher.Trigger<LanguageType>(Events.UIEvent.ChangedLanguade, type);
    PlayerPrefs.SetInt("Language", (int)nowType);
    
  }


  void InitUILanDic()
  {
    // For duplicate ids or keys the first row wins and later rows are skipped.
    foreach (var param in mUiLanData.param)
    {
      if (!mIdDic.ContainsKey(param.id))
        mIdDic.Add(param.id, param);

      if (!mKeyDic.ContainsKey(param.Key))
        mKeyDic.Add(param.Key, param);
    }
  }

  public void InitMissionLanData()
  {
    mMissionIdDic.Clear();
    // Reads the table MissionManager has just loaded, so this must run after LoadMissionData has
    // set mLanguageData.
    var data = MSingleton<MissionManager>.Ins.mLanguageData;
    foreach (var param in data.param)
    {
      if (!mMissionIdDic.ContainsKey(param.id))
        mMissionIdDic.Add(param.id, param);
    }
  }

  public void UnloadMissionLanData()
  {
    mMissionIdDic.Clear();
  }

  public string GetUIText(int id)
  {
    return GetUIText(id,nowType);
  }

  public string GetUIText(int id, LanguageType lanType)
  {
    if (!mIdDic.ContainsKey(id))
      return string.Empty;

    var data = mIdDic[id];
    var txt = this.SwitchStringByType(data, lanType);
    // Turns the stored two-character sequence backslash-n into a real line break, so "A\nB" shows
    // as two lines.
    txt = txt.Replace("\\n","\n");
    return txt;
  }

  public string GetUIText(string key)
  {
    return GetUIText(key,nowType);
  }

  public string GetUIText(string key, LanguageType lanType)
  {
    if (!mKeyDic.ContainsKey(key))
      return string.Empty;

    var data = mKeyDic[key];
    var txt = this.SwitchStringByType(data, lanType);
    
    txt = txt.Replace("\\n", "\n");
    return txt;
  }



  public string GetText(int id)
  {
    return GetText(id, nowType);
  }
  public string GetText(int id, LanguageType lanType)
  {
    if (mMissionIdDic == null || !mMissionIdDic.ContainsKey(id))
      return string.Empty;

    var data = mMissionIdDic[id];
    var txt = this.SwitchStringByType(data, lanType);
    txt = txt.Replace("\\n", "\n");
    return txt;
  }


  public string SwitchStringByType(UILanguageData.Param data, LanguageType lanType)
  {
    switch (lanType)
    {
      case LanguageType.Chiniese:
        return data.Chinese;

      case LanguageType.English:
        return data.English;

      case LanguageType.Japanes:
        return data.Japanese;

      // Any language other than the three listed falls back to English.
      default:
        return data.English;
    }
  }

  public string SwitchStringByType(LanguageData.Param data, LanguageType lanType)
  {
    switch (lanType)
    {
      case LanguageType.Chiniese:
        return data.Chinese;

      case LanguageType.English:
        return data.English;

      case LanguageType.Japanes:
        return data.Japanese;

      default:
        return data.English;
    }
  }
}
