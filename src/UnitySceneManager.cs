using System;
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
        Application.LoadLevel(sceneName);
        CoroutineHost.HostCoroutine(FinishLoading(sceneName));
    }

    /// <summary>
    /// Raised with the scene's name once its objects are there, on the frame after LoadUnityScene.
    /// </summary>
    public static event Action<string> LoadSceneFinished = delegate { };

    private static IEnumerator FinishLoading(string sceneName)
    {
        yield return null;
        LoadSceneFinished(sceneName);
    }
}
