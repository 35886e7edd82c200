/// <summary>
/// The difficulty a level is played at; Normal is its only value.
/// </summary>
public enum GameDifficulty
{
    Normal
}
