/// <summary>
/// Bubble kinds for AIChatManager.ShowChat (its int type): 0 heart text, 1 text, 2 emoji,
/// 3 heart emoji, 4 light bulb; plus the kind each scene character uses.
/// </summary>
public static class AIChatType
{
    public const int HeartText = 0;
    public const int Text = 1;
    public const int Phiz = 2;

    /// <summary>The manhole man shows an emoji (sprite index 6 of SpriteResources).</summary>
    public const int ManhoverCoverMan = Phiz;
}
