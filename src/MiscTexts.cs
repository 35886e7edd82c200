/// <summary>
/// Texts that the game shows in messages.
/// </summary>
public static class MiscTexts
{
    public static readonly string levelEndZoneWarning = "Turn back! Leaving the level ends the round.";
}
