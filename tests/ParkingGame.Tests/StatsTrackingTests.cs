/*
 * Integration tests for the analytics events logged through PluginManager while the menu and game
 * scenes are played. Each test drives menus, levels, ads and purchases, then compares the ordered
 * list of logged event names and the parameter dictionaries of chosen events. StatsTracking.Stop
 * removes the StatsTrackingController's handlers from the static and instance events of game,
 * scene, social, ad, store and score objects. The constructor and Dispose both call it along with
 * a scene reset, so every test starts a fresh tracker. StartApplication must run before PlayLevel,
 * since the level uses the managers the menu scene keeps across scenes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IAP;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Waypoints;
using PluginAgents;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// Ends the stats tracking that an application start began (tests that start the application call it when done): its
/// handlers leave the events that outlive a scene, and the next start makes a new tracker.
/// </summary>
public static class StatsTracking
{
    /// <summary>
    /// For a Type, its non-public static fields are scanned; for an object, its non-public instance
    /// fields. Every field holding a delegate, such as an event's backing field, is rebuilt without
    /// the invocation entries whose target is a StatsTrackingController.
    /// </summary>
    public static void Stop()
    {
        foreach (object source in new object[] { typeof(GameManager), typeof(UnitySceneManager), typeof(SocialAgent), typeof(AdManager),
            typeof(VideoAdRequest), GameSettings.Instance.levelSettings, StoreManager.Instance, LevelScoreDataManager.Instance })
        {
            // A Type stands for its static events, so GetValue and SetValue get a null owner.
            object owner = source is Type ? null : source;
            BindingFlags flags = BindingFlags.NonPublic | (owner == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (FieldInfo field in (source as Type ?? source.GetType()).GetFields(flags))
            {
                if (field.GetValue(owner) is Delegate handlers)
                {
                    // When every entry belonged to the controller, Delegate.Combine of an empty
                    // array gives null, which leaves the event with no subscribers.
                    field.SetValue(owner, Delegate.Combine(handlers.GetInvocationList().Where(x => !(x.Target is StatsTrackingController)).ToArray()));
                }
            }
        }
        typeof(StatsTrackingController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}

public class StatsTrackingTests : IDisposable
{
    /// <summary>
    /// These are the exact parameters that level-scoped events carry for level01 in Parking mode on
    /// Normal with Car0.
    /// </summary>
    private static readonly Dictionary<string, string> Level01Data = new Dictionary<string, string>
    {
        { "GameMode", "Parking" }, { "GameDifficulty", "Normal" }, { "Vehicle", "Car0" }, { "Level", "1" }, { "GameMode_Level", "Parking_level01" }
    };

    public StatsTrackingTests()
    {
        // Stop also runs here, so no handlers from earlier work remain before the first test.
        StatsTracking.Stop();
        GameScene.Reset();
        // The flag is cleared through reflection so that the next StartApplication initializes
        // again and starts tracking.
        typeof(ApplicationInitialization).GetProperty("IsInitialized").SetValue(null, false);
        PluginManager.LoggedEvents.Clear();
        // Video ads start unavailable with a Completed outcome; tests change these to reach the
        // success, fail and cancel paths.
        VideoAdRequest.Available = false;
        VideoAdRequest.Outcome = VideoAdRequest.VideoAdOutcome.Completed;
    }

    public void Dispose()
    {
        StatsTracking.Stop();
        GameScene.Reset();
    }

    /// <summary>
    /// The first scene, the menu scene, with level01 selected: the menu manager, which lasts across scenes with the menus
    /// it holds, with the unlock offer, and the application initialization, whose first frame starts the stats tracking;
    /// then the main menu opens.
    /// </summary>
    private static void StartApplication()
    {
        GameLevelSettings level = GameSettings.Instance.levelSettings;
        level.LevelName = "level01";
        level.GameMode = GameMode.Parking;
        level.GameDifficulty = GameDifficulty.Normal;
        UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
        var menus = new GameObject("Menus");
        foreach (string menu in new[] { "MainMenu", "Levels", "Settings", "Shop", "GameMode", "UnlockLevel", "BackgroundMenu", "Loading", "SalePopup" })
        {
            GameObject window = GameScene.Menu(menu);
            // Only SalePopup is a popup, which is why the last test's MenuWindow value ends in
            // _Popup_SalePopup.
            window.GetComponent<MenuWindow>().isPopup = menu == "SalePopup";
            window.transform.SetParent(menus.transform, false);
        }
        menus.AddComponent<MenuManager>();
        menus.AddComponent<UnlockLevel>();
        menus.AddComponent<ApplicationInitialization>();
        // The initialization frame runs before any menu opens, so the menu events that follow are
        // caught.
        Engine.Frame();
        MenuManager.Instance.OpenMenu("MainMenu", false);
    }

    /// <summary>
    /// Loads the game scene through the level loader; the scene holds its end menu and its managers (the recorder among
    /// them), which load the selected level on the first frame and start it on the second.
    /// </summary>
    private static GameManager PlayLevel()
    {
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        GameScene.Menu("EndGameMenu");
        // The vehicle, waypoint, parking zone and cone prefabs are registered before the managers'
        // first frame loads the level that uses them.
        GameScene.RegisterPrefab("Vehicles/Car0/Normal/Car", GameScene.VehicleLayer, typeof(LevelElement), typeof(Vehicle));
        GameScene.RegisterPrefab("Gameplay/Waypoint", 0, typeof(Waypoint));
        GameScene.RegisterPrefab("Gameplay/ParkingZone", 0, typeof(EnterZoneFinish));
        GameScene.RegisterPrefab("Props/TrafficCone", 0, typeof(LevelElement));
        var game = new GameObject("GameManager", typeof(GameStateRecorder), typeof(EndGameAnimation), typeof(CrashHandling),
            typeof(WaypointManager), typeof(PlayerInput), typeof(MessageDisplayManager), typeof(GameManager)).GetComponent<GameManager>();
        Engine.Frame();
        Engine.Frame();
        return game;
    }

    /// <summary>
    /// The vehicle reaches an end zone: the crash handling loses the round and the end animation plays.
    /// </summary>
    private static void Crash()
    {
        GameScene.Enter(new GameObject("EndZone", typeof(BoxCollider), typeof(EndGameTrigger)).transform);
        // Five seconds cover the crash handling and the end animation.
        Engine.Run(5f);
    }

    private static string[] Logged()
    {
        return PluginManager.LoggedEvents.Select(x => x.Key).ToArray();
    }

    private static Dictionary<string, string> Parameters(string eventName)
    {
        // This takes the last match, so for events logged twice, such as STARTED after a restart,
        // the newest parameters are checked.
        return PluginManager.LoggedEvents.Last(x => x.Key == eventName).Value;
    }

    /// <summary>
    /// A purchase's start in the store, which no code of the game begins: raises the store's event as it would.
    /// </summary>
    private static void RaiseStoreEvent(string eventName, string productID)
    {
        // The event's backing field is read by reflection. Invoking it throws a
        // NullReferenceException when nothing has subscribed, so this needs a started application.
        var handlers = (Action<string>)typeof(StoreManager).GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StoreManager.Instance);
        handlers(productID);
    }

    [Fact]
    public void APlayedLevelReportsStartCrashWithItsQuarterRestartAndFinishWithTheLevelsParameters()
    {
        StartApplication();
        GameManager game = PlayLevel();
        // Passing only the first waypoint before the crash is what the
        // FAILED_IN_SECOND_QUARTER_LEVEL event below reflects.
        GameScene.Enter(GameScene.Elements<Waypoint>()[0]);
        Crash();
        // Restarting from the end screen gives RESTARTED followed by END_SCREEN_RETRY_LEVEL.
        game.RestartLevel();
        Engine.Frame();
        GameScene.DriveToFinish();
        Engine.Run(3f);
        LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);

        // FINISHED is followed by the tries and rewinds reports, and the return to the menu comes
        // last.
        Assert.Equal(new[] { "STARTED", "CRASHED", "FAILED_IN_SECOND_QUARTER_LEVEL", "RESTARTED", "END_SCREEN_RETRY_LEVEL", "STARTED",
            "FINISHED", "TRIES_FINISHED_LEVEL", "REWINDS_USED_LEVEL", "BACK_TO_MAIN_MENU_SUCCESS_LEVEL" }, Logged());
        // The four level-scoped events carry exactly Level01Data. The quarter and menu events
        // instead use the LevelIndex and LevelNumber keys with the value 1.
        Assert.All(new[] { "STARTED", "CRASHED", "RESTARTED", "FINISHED" }, x => Assert.Equal(Level01Data, Parameters(x)));
        Assert.Equal("1", Parameters("FAILED_IN_SECOND_QUARTER_LEVEL")["LevelIndex"]);
        Assert.Equal("1", Parameters("BACK_TO_MAIN_MENU_SUCCESS_LEVEL")["LevelNumber"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TriesAndRewindsAreReportedOnTheFirstWinAndALevelLeftUnwonAsSkipped()
    {
        // Level02 reuses level01's JSON under a new name, so a second level exists with the same
        // layout.
        string level01 = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Parking", "level01.json"));
        Engine.RegisterAsset("Levels/Parking/level02", new TextAsset(level01) { name = "level02" });
        StartApplication();
        GameManager game = PlayLevel();
        // Two restarts come before the first win, and the triesCount checked below is 2.
        game.RestartLevel();
        game.RestartLevel();
        Engine.Frame();
        // One start and stop of a rewind gives a rewindCount of 1.
        GameStateRecorder.Instance.StartRewind();
        GameStateRecorder.Instance.StopRewind();
        GameScene.DriveToFinish();
        Engine.Run(3f);
        // The same level is won a second time; Assert.Single below checks that
        // TRIES_FINISHED_LEVEL is not sent again.
        game.RestartLevel();
        Engine.Frame();
        GameScene.DriveToFinish();
        Engine.Run(3f);

        Assert.Equal(new Dictionary<string, string> { { "LevelIndex", "1" }, { "triesCount", "2" } }, Parameters("TRIES_FINISHED_LEVEL"));
        Assert.Equal(new Dictionary<string, string> { { "LevelIndex", "1" }, { "rewindCount", "1" } }, Parameters("REWINDS_USED_LEVEL"));
        Assert.Single(Logged(), x => x == "TRIES_FINISHED_LEVEL");

        PluginManager.LoggedEvents.Clear();
        GameSettings.Instance.levelSettings.LevelName = "level02";
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        Engine.Frame();
        // Loading a level that has not been won reports nothing as skipped yet.
        Assert.DoesNotContain("TRIES_SKIPPED_LEVEL", Logged());

        // Passing every waypoint before the crash puts the failure in the fourth quarter.
        foreach (Waypoint waypoint in GameScene.Elements<Waypoint>())
        {
            GameScene.Enter(waypoint);
        }
        Crash();
        // The log is cleared after the crash, so only events sent on leaving the level remain.
        PluginManager.LoggedEvents.Clear();
        LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);

        // Leaving level02 unwon reports, in this order, the back-to-menu event,
        // TRIES_SKIPPED_LEVEL with triesCount 0, and the fourth-quarter failure, which is sent
        // only now rather than at the crash.
        Assert.Equal(new[] { "BACK_TO_MAIN_MENU_FAIL_LEVEL", "TRIES_SKIPPED_LEVEL", "FAILED_IN_FOURTH_QUARTER_LEVEL" }, Logged());
        Assert.Equal("2", Parameters("BACK_TO_MAIN_MENU_FAIL_LEVEL")["LevelNumber"]);
        Assert.Equal(new Dictionary<string, string> { { "LevelIndex", "2" }, { "triesCount", "0" } }, Parameters("TRIES_SKIPPED_LEVEL"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuShareRateMoreGamesAndPlayButtonsAreReportedForTheScreenTheyWereUsedOn()
    {
        StartApplication();
        // These mode settings, the third made with Settings open, give the first four expected
        // events, in which the first-launch variant appears only once.
        GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
        GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
        MenuManager.Instance.OpenMenu("Settings", false);
        GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
        SocialAgent.OpenSharePanel();
        SocialAgent.OpenRateThisApp();
        MenuManager.Instance.OpenMenu("Shop", false);
        AdManager.OpenMoreGames();
        MenuManager.Instance.OpenMenu("Levels", false);
        // The LevelID set before the unlock menu opens is sent as the LevelID parameter, "3".
        UnlockLevel.Instance.LevelID = 3;
        MenuManager.Instance.OpenMenu("UnlockLevel", false);

        Assert.Equal(new[] { "PLAY_BUTTON_PARKING", "PLAY_BUTTON_FIRST_LAUNCH_PARKING", "PLAY_BUTTON_PARKING", "MAIN_MENU_OPTIONS",
            "MAIN_MENU_SHARE", "MAIN_MENU_RATE_ME", "MAIN_MENU_STORE", "MORE_GAMES", "UNLOCK_FOR_FREE_LEVEL" }, Logged());
        // MORE_GAMES carries the name of the menu that was open.
        Assert.Equal("Shop", Parameters("MORE_GAMES")["menu"]);
        Assert.Equal("3", Parameters("UNLOCK_FOR_FREE_LEVEL")["LevelID"]);

        // After a win the end menu is current, so the same share, rate and more-games calls report
        // END_SCREEN_ variants with LevelIndex 1.
        GameManager game = PlayLevel();
        GameScene.DriveToFinish();
        Engine.Run(3f);
        PluginManager.LoggedEvents.Clear();
        SocialAgent.OpenSharePanel();
        SocialAgent.OpenRateThisApp();
        // On the end screen, more games logs both the general MORE_GAMES, with menu EndGameMenu,
        // and the end-screen variant.
        AdManager.OpenMoreGames();
        MenuManager.Instance.OpenMenu("UnlockLevel", false);
        // Going back restores the end screen, so opening the Shop is still reported as
        // END_SCREEN_STORE_LEVEL.
        MenuManager.Instance.GoBack(false);
        MenuManager.Instance.OpenMenu("Shop", false);
        // These last two steps give RESTART_GAME_MODE_OPENED with the level's parameters.
        MenuManager.Instance.OpenMenu("GameMode", false);
        GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;

        Assert.Equal(new[] { "END_SCREEN_SHARE_LEVEL", "END_SCREEN_RATE_ME_LEVEL", "MORE_GAMES", "END_SCREEN_MORE_GAMES_LEVEL",
            "END_SCREEN_NEXT_LEVEL", "END_SCREEN_STORE_LEVEL", "RESTART_GAME_MODE_OPENED" }, Logged());
        Assert.All(new[] { "END_SCREEN_SHARE_LEVEL", "END_SCREEN_RATE_ME_LEVEL", "END_SCREEN_MORE_GAMES_LEVEL", "END_SCREEN_STORE_LEVEL" },
            x => Assert.Equal("1", Parameters(x)["LevelIndex"]));
        Assert.Equal("EndGameMenu", Parameters("MORE_GAMES")["menu"]);
        Assert.Equal(Level01Data, Parameters("RESTART_GAME_MODE_OPENED"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void VideoAdsAndPurchasesAreReportedWithTheMenuTheyCameFrom()
    {
        StartApplication();
        // With ads unavailable, the request logs REQUESTED and then FAIL, tagged menu_MainMenu.
        VideoAdRequest.ShowVideoAd(VideoAdRequest.VideoAdVariant.CURRENCY_REWARD_DOUBLE);
        MenuManager.Instance.OpenMenu("Shop", false);
        // The store's start events are raised by hand and the delivery completes the purchase;
        // together these give the three product events.
        RaiseStoreEvent("InAppPurchuaseStarted", "iap_level_Kids");
        RaiseStoreEvent("InAppPurchuaseStoreKitStarted", "iap_level_Kids");
        Billing.DeliverPurchase("iap_level_Kids");

        Assert.Equal(new[] { "VIDEO_AD_REQUESTED_CURRENCY_REWARD_DOUBLE", "VIDEO_AD_FAIL_CURRENCY_REWARD_DOUBLE", "MAIN_MENU_STORE",
            "STORE_POPUP_OPENED_iap_level_Kids",
            "PURCHASE_STARTED_iap_level_Kids", "PURCHASE_FINISHED_iap_level_Kids" }, Logged());
        Assert.Equal("menu_MainMenu", Parameters("VIDEO_AD_FAIL_CURRENCY_REWARD_DOUBLE")["MenuWindow"]);
        // Skip(3) drops the two ad events and MAIN_MENU_STORE, leaving the three purchase events,
        // each tagged with the Shop menu.
        Assert.All(PluginManager.LoggedEvents.Skip(3), x => Assert.Equal("menu_Shop", x.Value["MenuWindow"]));

        PlayLevel();
        PluginManager.LoggedEvents.Clear();
        VideoAdRequest.Available = true;
        // With ads available and a Completed outcome, the crash variant logs REQUESTED, then
        // CONTINUE with the level parameters, then SUCCESS tagged game_NONE.
        VideoAdRequest.ShowVideoAd(VideoAdRequest.VideoAdVariant.CRASH);
        MenuManager.Instance.OpenMenu("EndGameMenu", false);
        MenuManager.Instance.OpenMenu("SalePopup", false);
        // A Canceled outcome gives the CANCEL event. Its MenuWindow joins the scene prefix, the
        // open menu and the popup: game_EndGameMenu_Popup_SalePopup.
        VideoAdRequest.Outcome = VideoAdRequest.VideoAdOutcome.Canceled;
        VideoAdRequest.ShowVideoAd(VideoAdRequest.VideoAdVariant.CURRENCY_REWARD_DOUBLE);

        Assert.Equal(new[] { "VIDEO_AD_REQUESTED_CRASH", "VIDEO_AD_CONTINUE", "VIDEO_AD_SUCCESS_CRASH",
            "VIDEO_AD_REQUESTED_CURRENCY_REWARD_DOUBLE", "VIDEO_AD_CANCEL_CURRENCY_REWARD_DOUBLE" }, Logged());
        Assert.Equal("game_NONE", Parameters("VIDEO_AD_SUCCESS_CRASH")["MenuWindow"]);
        Assert.Equal(Level01Data, Parameters("VIDEO_AD_CONTINUE"));
        Assert.Equal("game_EndGameMenu_Popup_SalePopup", Parameters("VIDEO_AD_CANCEL_CURRENCY_REWARD_DOUBLE")["MenuWindow"]);
        Assert.Empty(Engine.Exceptions);
    }
}
