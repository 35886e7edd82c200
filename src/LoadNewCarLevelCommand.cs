/*
 * A level-loading button that starts the first level of the selected vehicle's group in the game
 * scene. It shows itself only when the next level is unlocked, and this is checked again whenever
 * the game finishes or level data reloads.
 */
using System.Collections.Generic;
using Settings;
using ParkingGame.Gameplay;

public class LoadNewCarLevelCommand : LoadLevelCommand
{
    string levelToLoad;
    GameMode nextGameMode;

    /// <summary>
    /// Bind events
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        GameManager.Instance.GameFinished += HandleLevelFinished;
        GameManager.Instance.LevelDataReloaded += HandleLevelFinished;

        levelName = UnitySceneManager.GameSceneName;
    }

    /// <summary>
    /// Bool controlled button state, update it only when game is finished
    /// </summary>
    void HandleLevelFinished()
    {
        nextGameMode = GameSettings.Instance.levelSettings.GameMode;

        gameObject.SetActive(GameManager.Instance.NextUnlocked);

        levelToLoad = GameManager.Instance.GetNextLevelName(ref nextGameMode, GameManager.Instance.LevelIndex);
    }


    protected override void HandlePressed(Button button)
    {
        UnityEngine.Debug.LogError("CurrencyMenus.vehicleType " + CurrencyMenus.vehicleType);
        int level = 0;
        if(enumToActualOrder.TryGetValue((int)CurrencyMenus.vehicleType, out level))
        {
            // The vehicle's order picks a group of five levels: order 0 gives level 1, and order 5
            // gives level 26.
            level = level * 5 + 1;
        }
        else
        {
            // Vehicle types missing from the table start at level 1.
            level = 1;
        }
        string finalLevel = "level";
        // Pads to two digits, so 6 becomes level06 and 26 stays level26.
        if (level < 10)
        {
            finalLevel += "0" + level;
        }
        else
        {
            finalLevel += level;
        }
        UnityEngine.Debug.LogError("trying to load " + finalLevel);
        // Written before the base handler runs, so the name is in place when it runs.
        GameSettings.Instance.levelSettings.LevelName = finalLevel;
        base.HandlePressed(button);
    }

    // the car enum is not ordered, so we made a dictionary to transform into the proper order
    public readonly static Dictionary<int, int> enumToActualOrder = new Dictionary<int, int>()
    {
        { 0, 3},
        { 1, 7},
        { 2, 5},
        { 3, 4},
        { 4, 6},
        { 5, 2},
        { 6, 1},
        { 7, 0},
        { 8, 8},
        { 9, 9}
    };
}
