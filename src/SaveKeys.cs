/// <summary>
/// String keys under which player progress, task state, money, tips, audio settings and language
/// are saved.
/// </summary>
public static class SaveKeys
{
    /// <summary>
    /// The stored text is Player_records_, not the constant's name, and unlike the other keys it
    /// ends with an underscore.
    /// </summary>
    public const string Player_task_npcmsgs = "Player_records_";
    public const string Player_task_base = "Player_task_base";
    public const string Player_task_tip = "Player_task_tip";
    public const string Player_task_ai = "Player_task_ai";
    public const string Player_task_aipos = "Player_task_aipos";
    public const string Player_task_grad = "Player_task_grad";
    public const string Player_task_finished = "Player_task_finished";
    /// <summary>
    /// Spelled with a double d in both name and value; changing the value would leave saved data
    /// under the old key unread.
    /// </summary>
    public const string Player_task_triggedd = "Player_task_triggedd";
    public const string Player_isNewbie = "Player_isNewbie";
    public const string Player_nowPlayLv = "Player_nowPlayLv";
    public const string Player_maxPlayedLv = "Player_maxPlayedLv";
    public const string Player_maxGetInOne = "Player_maxGetInOne";
    public const string Player_hasRateUse = "Player_hasRateUse";
    public const string PlayerName = "PlayerName";
    public const string PlayerNowUnlockLv = "PlayerNowUnlockLv";
    /// <summary>
    /// The stored text is PlayerNowMoney, so search saved data by that string, not by PlayerMoney.
    /// </summary>
    public const string PlayerMoney = "PlayerNowMoney";
    public const string PlayerTipsCount = "PlayerTipsCount";

    /// <summary>
    /// Audio and language settings each have their own key, apart from the player progress keys.
    /// </summary>
    public const string Music_volume = "Music_volume";
    public const string Music_switch = "Music_switch";
    public const string Sound_volume = "Sound_volume";
    public const string Sound_switch = "Sound_switch";
    public const string Language = "Language";
}
