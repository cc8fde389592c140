/// <summary>
/// A speech bubble a story step asks of a character (event SceneStoryEvent.SendAIChat). The
/// fields match AIChatManager.ShowChat.
/// </summary>
public class AIStorySendMsg
{
    /// <summary>Character id (AISpineControl.id).</summary>
    public int aiID;
    /// <summary>The story step that sent it.</summary>
    public int need;
    /// <summary>Bubble kind: 0 heart text, 1 text, 2 emoji (AIChatType).</summary>
    public int type;
    /// <summary>Nonzero keeps the bubble until it is closed.</summary>
    public int awake;
    /// <summary>Language id of the text, or sprite index of the emoji.</summary>
    public int msgID;
}
