using ParkingGame.Levels;

/// <summary>
/// Loads a scene through LevelLoader; the game scene's name plays the selected level in place when
/// the game scene is running.
/// </summary>
public class LoadLevelCommand : ButtonCommand
{
    public string levelName;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        LevelLoader.LoadLevel(levelName);
    }
}
