namespace Events
{
    /// <summary>
    /// Keys of the UI events (EventDispatcher). The value of each key is its own name; the comment
    /// gives the arguments.
    /// </summary>
    public static class UIEvent
    {
        /// <summary>No arguments: refresh the new-record badge.</summary>
        public const string CheckRecordsTip = "CheckRecordsTip";
        /// <summary>int taskId: the task's tip text changed.</summary>
        public const string NewTaskTip = "NewTaskTip";
        /// <summary>No arguments: the tutorial ended.</summary>
        public const string NewbieGuideFinish = "NewbieGuideFinish";
        /// <summary>No arguments: the record list changed.</summary>
        public const string UpdateRecords = "UpdateRecords";
        /// <summary>int state: 0 shows the thief hint and its countdown, anything else hides it.</summary>
        public const string ShowThiefTip = "ShowThiefTip";
        /// <summary>int count of cats found (-1: ask the thief game).</summary>
        public const string UpdateThieftask = "UpdateThieftask";
        /// <summary>No arguments: all cats of the thief task were found.</summary>
        public const string ThiefTaskFinish = "ThiefTaskFinish";
        /// <summary>LanguageType: the language was changed (nowType is already the new one).</summary>
        public const string ChangedLanguade = "ChangedLanguade";
        /// <summary>No arguments: the settlement panel was dismissed with "keep playing".</summary>
        public const string SettlementCancleClick = "SettlementCancleClick";
    }
}
