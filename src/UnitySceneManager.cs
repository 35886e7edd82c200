using System.Collections;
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
        LoadSceneStarted(sceneName);
        IsLoading = true;
        Application.LoadLevel(sceneName);
        CoroutineHost.HostCoroutine(FinishLoading(sceneName));
    }

    /// <summary>
    /// Raised with the scene's name once it has loaded: on the frame after LoadUnityScene, when the
    /// scene's objects are there.
    /// </summary>
    public static event System.Action<string> LoadSceneFinished = delegate { };

    public static bool IsLoading { get; private set; }

    private static IEnumerator FinishLoading(string sceneName)
    {
        yield return null;
        IsLoading = false;
        LoadSceneFinished(sceneName);
    }

    public static readonly string MenuSceneName = "menu";

    /// <summary>
    /// Raised with the scene's name before a scene is loaded, while the scene being left still runs.
    /// </summary>
    public static event System.Action<string> LoadSceneStarted = delegate { };

    public static string CurrentSceneName
    {
        get { return Application.loadedLevelName; }
    }
}
