using UnityEngine;

/// <summary>
/// Loads the game's scenes by name and tells which one is loaded.
/// </summary>
public static class UnitySceneManager
{
    public static readonly string GameSceneName = "game";

    public static bool CurrentSceneEquals(string sceneName)
    {
        return Application.loadedLevelName == sceneName;
    }

    public static void LoadUnityScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
}
