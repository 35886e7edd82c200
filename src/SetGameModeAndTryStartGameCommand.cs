using System.Linq;
using ParkingGame.Levels;
using Settings;

/// <summary>
/// Selects a game mode and starts its first level in the game scene, when the mode has levels.
/// </summary>
public class SetGameModeAndTryStartGameCommand : ButtonCommand
{
    public GameMode gameMode;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        GameLevelSettings levelSettings = GameSettings.Instance.levelSettings;
        levelSettings.GameMode = gameMode;
        levelSettings.LevelName = LevelDataManager.Instance.GetLevelList(gameMode).FirstOrDefault();
        if (levelSettings.LevelName != null)
        {
            LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        }
    }
}
