/*
 * Tests how the device performance class and the first-run state are chosen over several simulated
 * application starts. StartApplication sets the system memory, clears the static instances of
 * DevicePerformance and AndroidQualityChangeManager through reflection, and runs one frame of a
 * new FPSQualityChanger; nothing else is reset. ShowMenu and PlayGame switch scenes, and Measure
 * feeds frames at chosen rates, so each test can check the class and state after every step.
 * EndApplication separates a kill, which only deactivates the objects, from a quit, which destroys
 * them.
 */
using System;
using System.Reflection;
using AndroidTools;
using BuildVersionInfo;
using ParkingGame.Gameplay;
using ParkingGame.Performance;
using UnityEngine;
using Xunit;

public class QualityTests : IDisposable
{
    public QualityTests()
    {
        GameScene.Reset();
    }

    public void Dispose()
    {
        GameScene.Reset();
    }

    private static DevicePerformanceClass Class
    {
        get { return DevicePerformance.Instance.PerformanceClass; }
    }

    private static FirstRunState State
    {
        get { return AndroidQualityChangeManager.Instance.GetFirstRunState(); }
    }

    private static void AssertQuality(DevicePerformanceClass performanceClass, FirstRunState state)
    {
        Assert.Equal(performanceClass, Class);
        Assert.Equal(state, State);
    }

    /// <summary>
    /// A start of the application on a device with the given memory: the singletons of the last process are gone, what it
    /// saved is kept; the quality objects of the first scene run their first frame.
    /// </summary>
    private static FPSQualityChanger StartApplication(int memoryMegabytes)
    {
        SystemInfo.systemMemorySize = memoryMegabytes;
        // Nulling the private static fields makes the next access build new singletons, as a new
        // process would. The field names are strings: if one is renamed, GetField returns null and
        // the call throws.
        typeof(DevicePerformance).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(MonoBehaviourSingleton<AndroidQualityChangeManager>).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, null);
        var quality = new GameObject("Quality");
        // Kept across scene loads so the changer goes on measuring through ShowMenu and PlayGame.
        UnityEngine.Object.DontDestroyOnLoad(quality);
        var changer = quality.AddComponent<FPSQualityChanger>();
        Engine.Frame();
        return changer;
    }

    /// <summary>
    /// The application ends: killed, its objects just stop; quitting, they are destroyed.
    /// </summary>
    private static void EndApplication(FPSQualityChanger run, bool killed)
    {
        foreach (GameObject go in new[] { run.gameObject, AndroidQualityChangeManager.Instance.gameObject })
        {
            if (killed)
            {
                // Only deactivated, so whatever the objects do when destroyed never runs.
                go.SetActive(false);
            }
            else
            {
                UnityEngine.Object.Destroy(go);
            }
        }
    }

    /// <summary>
    /// Frames of a settling period at the given rate, then of the measurement at the given rate.
    /// </summary>
    private static void Measure(float fps, float settlingFps = 60f)
    {
        // Settling frames first, then the measured ones; Measure(25) runs about 117 frames of 1/60
        // s, then about 40 frames of 0.04 s.
        Engine.Run(1.95f, 1f / settlingFps);
        Engine.Run(1.6f, 1f / fps);
    }

    private static void ShowMenu()
    {
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        Engine.Frame();
    }

    /// <summary>
    /// Loads the game scene, which plays its first level.
    /// </summary>
    private static void PlayGame()
    {
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        GameScene.Start();
    }

    [Fact]
    public void TheFirstStartPicksTheClassFromMemoryAndSlowFrameRatesInTheMenuAndInGameLowerIt()
    {
        // With 512 MB, 1536 MB and 4096 MB the start gives Slow, Medium and Fast.
        StartApplication(512);
        AssertQuality(DevicePerformanceClass.Slow, FirstRunState.FirstRun);

        GameScene.Reset();
        StartApplication(1536);
        AssertQuality(DevicePerformanceClass.Medium, FirstRunState.FirstRunNotInGame);

        GameScene.Reset();
        StartApplication(4096);
        AssertQuality(DevicePerformanceClass.Fast, FirstRunState.FirstRunNotInGame);
        // A menu threshold of 50 fps: 60 fps after slow settling frames keeps Fast, while 25 fps
        // drops to Medium.
        AndroidQualityChangeManager.Instance.minFPSInMenuToMediumQuality = 50f;
        ShowMenu();
        Measure(60f, 10f);
        Assert.Equal(DevicePerformanceClass.Fast, Class);
        ShowMenu();
        Measure(25f);
        AssertQuality(DevicePerformanceClass.Medium, FirstRunState.FirstRunNotInGame);

        PlayGame();
        // A slow game drops one more class to Slow and completes the first run.
        Measure(15f);
        AssertQuality(DevicePerformanceClass.Slow, FirstRunState.FirstRunDone);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASlowGameOpensTheQualityMenuWhenOneIsNamed()
    {
        StartApplication(4096).qualityChangeMenuName = "QualityMenu";
        PlayGame();
        // Created after PlayGame so MenuManager exists to parent it.
        var menu = new GameObject("QualityMenu", typeof(MenuWindow));
        menu.SetActive(false);
        menu.transform.SetParent(MenuManager.Instance.transform, false);
        Measure(15f);
        Assert.Same(menu.GetComponent<MenuWindow>(), MenuManager.Instance.CurrentMenu);
        // With a quality menu named, the slow game opens that menu and leaves the class at Fast.
        AssertQuality(DevicePerformanceClass.Fast, FirstRunState.FirstRunDone);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStartAfterARunThatNeverFinishedItsMeasurementPicksTheSlowClassAndKeepsIt()
    {
        FPSQualityChanger run = StartApplication(4096);
        Assert.Equal(FirstRunState.FirstRunNotInGame, State);
        // A quit before the measurement ends leaves the state at FirstRun.
        EndApplication(run, false);
        Assert.Equal(FirstRunState.FirstRun, State);

        run = StartApplication(4096);
        AssertQuality(DevicePerformanceClass.Fast, FirstRunState.FirstRunNotInGame);
        // A kill during the measurement makes the next start pick Slow and mark the first run
        // done; the start after that keeps both.
        EndApplication(run, true);

        StartApplication(4096);
        AssertQuality(DevicePerformanceClass.Slow, FirstRunState.FirstRunDone);

        StartApplication(4096);
        AssertQuality(DevicePerformanceClass.Slow, FirstRunState.FirstRunDone);
        Assert.Empty(Engine.Exceptions);
    }
}
