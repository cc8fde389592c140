namespace Events
{
    /// <summary>
    /// Keys of the scene-story events (EventDispatcher) sent from StoryManager and the scene to the
    /// characters. The value of each key is its own name; the comment gives the arguments.
    /// </summary>
    public static class SceneStoryEvent
    {
        /// <summary>int aiID, int state.</summary>
        public const string SendAIEnterHome = "SendAIEnterHome";
        /// <summary>int output of the story dialog group that just closed.</summary>
        public const string SendOneUIStoryEnd = "SendOneUIStoryEnd";
        /// <summary>AIStorySendMsg: a speech bubble for a character.</summary>
        public const string SendAIChat = "SendAIChat";
        /// <summary>int aiID, string story animation type ("animidle", "animsurprised", ...).</summary>
        public const string SendAIAnim = "SendAIAnim";
        /// <summary>int aiID, string nodes, int next step.</summary>
        public const string SendAIMove = "SendAIMove";
        /// <summary>int aiID, string "nodeA,nodeB", int next step.</summary>
        public const string SendAIReciprocat = "SendAIReciprocat";
        /// <summary>int aiID, string node, int next step.</summary>
        public const string SendAISetPos = "SendAISetPos";
        /// <summary>int aiID, int direction, int next step.</summary>
        public const string SendAISetDirection = "SendAISetDirection";
        /// <summary>Dictionary&lt;int, string&gt;: the characters inside a trigger area.</summary>
        public const string SendAITigger = "SendAITigger";
        /// <summary>bool: the camera lock state to remember.</summary>
        public const string SendLockCamera = "SendLockCamera";
        /// <summary>int: 0 when the chat manager is ready, 1 when a bubble ended.</summary>
        public const string SendAIChatManager = "SendAIChatManager";
    }
}
