/// <summary>
/// Bubble kinds for AIChatManager.ShowAnimalChat (its int type, same numbers as AIChatType):
/// the animals show emoji bubbles (their msg ids 5 and 7 are SpriteResources indexes).
/// </summary>
public static class AnimalChatType
{
    public const int Cat = AIChatType.Phiz;
    public const int Turtle = AIChatType.Phiz;
}
