/// <summary>
/// Shared game-wide enums: scene names, resource categories, draw-order layers, text orientation,
/// UI panel names and their root levels, popups, languages and which language dictionary to use.
/// </summary>
public enum SceneName
{
    None,
    Empty,
    Enter,
    Main,
    TestAStar,
    TestAster2D,
    TestEnter,
    TestSpine,
    TestUI
}

public enum ResType
{
    /// <summary>
    /// Starts at 1, so a default ResType value of 0 matches no named member.
    /// </summary>
    Audio = 1,
    Data,
    Effect,
    Prefab,
    SpineRes,
    UI,
    Chat,
    AI,
}

public enum OrderLayerType
{
    bottom,
    center,
    top,
    mosttop,
    mostbottom
}

public enum TextType
{
    Horizontal,
    Vertical
}

public enum PanelName
{
    None,
    FitScreenPanel,
    LittleGamePanel,
    LittleGameResultPanel,
    LoadingPanel,
    LockPanel,
    MainPanel,
    MissionChoosePanel,
    MissionMainPanel,
    MissionRoot,
    NewbieGuidePanel,
    RateUsPanel,
    RecordPanel,
    SettingPanel,
    SettlementPanel,
    TaskDetailPanel,
    TestPanel,
    TipBoxPanel,
    UIRoot,
    UIStoryPanel,
}

public enum PanelRootLv
{
    None,
    Bottom,
    Middle,
    Top,
}

public enum PopupName
{
    Test
}

public enum LanguageType
{
    /// <summary>
    /// Any code that switches on these language names must use the spellings exactly as written.
    /// </summary>
    None, English, Chiniese, Japanes
}

public enum DicType
{
    UILanData,
    LanData,
}
