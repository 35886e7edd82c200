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
        IsLoading = true;
        Application.LoadLevel(sceneName);
        IsLoading = false;
        LoadSceneFinished(sceneName);
    }

    /// <summary>
    /// Raised with the scene's name once it has loaded.
    /// </summary>
    public static event System.Action<string> LoadSceneFinished = delegate { };

    public static bool IsLoading { get; private set; }
}
