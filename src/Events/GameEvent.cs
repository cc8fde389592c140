namespace Events
{
    /// <summary>
    /// Keys of the game-flow events (EventDispatcher). The value of each key is its own name; the
    /// comment gives the arguments.
    /// </summary>
    public static class GameEvent
    {
        /// <summary>bool: a story runs inside a little game (true) or ended (false).</summary>
        public const string InLittleGameStory = "InLittleGameStory";
        /// <summary>LittleGameGradeInfo: the result of a little game that is being left.</summary>
        public const string PushLittleGameResult = "PushLittleGameResult";
        /// <summary>int gameId: leave the little game.</summary>
        public const string QuitLittleGame = "QuitLittleGame";
        /// <summary>int gameId: play the little game again.</summary>
        public const string ResetLittleGame = "ResetLittleGame";
        /// <summary>No arguments: restore the mission's saved story state.</summary>
        public const string RecoverMissionByData = "RecoverMissionByData";
        /// <summary>No arguments: restore the mission HUD from the save.</summary>
        public const string RecoverMissionUIByData = "RecoverMissionUIByData";
        /// <summary>int missionId: a mission finished loading.</summary>
        public const string MissionLoaded = "MissionLoaded";
        /// <summary>int taskId.</summary>
        public const string TaskFinish = "TaskFinish";
        /// <summary>int taskId, GameObject character the reward flies from.</summary>
        public const string TaskFinishWithMainCharacter = "TaskFinishWithMainCharacter";
        /// <summary>int taskId: the task's trigger step was reached.</summary>
        public const string TriggerTask = "TriggerTask";
        /// <summary>RecordItem: a new thought record.</summary>
        public const string AddThoughtRecord = "AddThoughtRecord";
        /// <summary>int add, GameObject the happiness star flies from.</summary>
        public const string AddHappinessValueWithObj = "AddHappinessValueWithObj";
    }
}
