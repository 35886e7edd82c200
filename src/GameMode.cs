/// <summary>
/// The game modes; levels, configs and scores are kept per mode.
/// </summary>
public enum GameMode
{
    Parking
}
