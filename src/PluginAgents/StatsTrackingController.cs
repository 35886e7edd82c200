/*
 * Turns gameplay, menu, video-ad, purchase, social and scene-loading events into analytics events
 * sent through PluginManager.LogEvent. Init must be called to subscribe the handlers.
 * HandleGameManagerInstanceInit, which runs each time a GameManager initializes, rebuilds the
 * shared levelData parameters and hooks that instance's game events. currentLevelData follows one
 * level across restarts and reloads: HandleLevelLoaded creates it, the restart, rewind and finish
 * handlers update it, and a scene load clears it. On a scene load, and on a switch to a different
 * level, an unfinished level logs its skipped tries and how far the player got. Event names are
 * the enum names, sometimes followed by "_" and a mode, ad variant or purchase name.
 */
using ParkingGame.Gameplay;
using System.Collections.Generic;
using ParkingGame.Scoring;
using ParkingGame.Waypoints;
using Settings;
using PluginAgents;

namespace PluginAgents
{

    public class StatsTrackingController
    {
        /// <summary>
        /// Each member's name is sent as the event name via ToString, so renaming a member changes
        /// what is logged. Several handlers append "_" plus a suffix to the name.
        /// </summary>
        public enum ActivityEvent
        {
            STARTED,
            RESTARTED,
            CRASHED,
            FINISHED,
            RESTART_GAME_MODE_OPENED,
            VIDEO_AD_UNLOCK,
            VIDEO_AD_CRASH,
            VIDEO_AD_SKIP_LEVEL,
            VIDEO_AD_REQUESTED,
            VIDEO_AD_SUCCESS,
            VIDEO_AD_FAIL,
            VIDEO_AD_CANCEL,
            STORE_POPUP_OPENED,
            PURCHASE_STARTED,
            PURCHASE_FINISHED,
            MORE_GAMES,
            VIDEO_AD_CONTINUE,
            PLAY_BUTTON,
            UNLOCK_FOR_FREE_LEVEL,
            MAIN_MENU_OPTIONS,
            MAIN_MENU_SHARE,
            END_SCREEN_SHARE_LEVEL,
            MAIN_MENU_STORE,
            END_SCREEN_STORE_LEVEL,
            MAIN_MENU_RATE_ME,
            END_SCREEN_RATE_ME_LEVEL,
            END_SCREEN_RETRY_LEVEL,
            END_SCREEN_NEXT_LEVEL,
            BACK_TO_MAIN_MENU_SUCCESS_LEVEL,
            BACK_TO_MAIN_MENU_FAIL_LEVEL,
            END_SCREEN_MORE_GAMES_LEVEL,
            PLAY_BUTTON_FIRST_LAUNCH,
            TRIES_FINISHED_LEVEL,
            TRIES_SKIPPED_LEVEL,
            REWINDS_USED_LEVEL,
            FAILED_IN_FIRST_QUARTER_LEVEL,
            FAILED_IN_SECOND_QUARTER_LEVEL,
            FAILED_IN_THIRD_QUARTER_LEVEL,
            FAILED_IN_FOURTH_QUARTER_LEVEL
        }

        /// <summary>
        /// levelName and gameMode identify the tracked level, which lets HandleLevelLoaded tell a
        /// reload of the same level from a new one. gameMode starts as (GameMode)(-1) until it is
        /// set.
        /// </summary>
        public class CurrentLevelData
        {
            public string levelName;
            public GameMode gameMode = (GameMode)(-1);
            public bool wasFinished;
            public int restartCounter;
            public int rewindCounter;
        }


        /// <summary>
        /// These strings are compared with MenuWindow.name, so they must match the window names
        /// exactly. gameModeMenuName also serves as the key for the game mode in levelData.
        /// </summary>
        private const string levelsMenuName = "Levels";
        private const string endGameMenuName = "EndGameMenu";
        private const string settingsMenuName = "Settings";
        private const string storeMenuName = "Shop";
        private const string gameModeMenuName = "GameMode";        

        /// <summary>
        /// When null, no level is being tracked. levelData stays null until
        /// HandleGameManagerInstanceInit runs, so handlers that log it before then pass null
        /// parameters.
        /// </summary>
        CurrentLevelData currentLevelData;
        Dictionary<string, string> levelData;
        // This class is singleton 
        private static StatsTrackingController instance;
        /// <summary>
        /// Created on first access, with no locking.
        /// </summary>
        public static StatsTrackingController Instance
        {
            get
            {
                if (instance == null) instance = new StatsTrackingController();
                return instance;
            }
        }

        /// <summary>
        /// Subscribes only and never unsubscribes, so a second call would attach every handler
        /// again and log each event twice. GameManager.InstanceInit is static; the per-game events
        /// are hooked later, from its handler.
        /// </summary>
        public void Init()
        {
            GameManager.InstanceInit += HandleGameManagerInstanceInit;

            MenuManager.Instance.MenuOpened += HandleMenuOpened;
            MenuManager.Instance.MenuOpen += HandleMenuOpen;

            // VideoAdCycleStarted gets two handlers. This one logs VIDEO_AD_CRASH during
            // CheckingContinue, and VideoAdRequestEvent, added below, logs the request.
            VideoAdRequest.VideoAdCycleStarted += HandleVideoAdCycleStarted;

            LevelScoreDataManager.Instance.LevelUnlocked += HandleLevelUnlocked;

            IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
            IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
            IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += HandleInAppPurchuaseStoreKitStarted;

            AdManager.MoreGamesOpen += HandleMoreGamesOpen;

            VideoAdRequest.VideoAdCycleStarted += VideoAdRequestEvent;
            VideoAdRequest.VideoAdCycleCompleted += VideoAdSuccessEvent;
            VideoAdRequest.VideoAdCycleCanceled += VideoAdCanceledEvent;
            VideoAdRequest.VideoAdCycleFailed += VideoAdFailedEvent;

            GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;

            SocialAgent.OpeningSharePanel += HandleOpeningSharePanel;
            SocialAgent.OpeningRateThisApp += HandleOpeningRateThisApp;

            UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;
        }

        /// <summary>
        /// Runs when a scene starts loading, while the old scene is still current. Leaving the game
        /// scene for the menu scene counts as a success only in EndGameScreen with a Success
        /// result; any other state logs the fail variant.
        /// </summary>
        private void HandleLoadSceneStarted(string sceneName)
        {
            if(UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) &&
                sceneName == UnitySceneManager.MenuSceneName)
            {
                if (GameManager.Instance.GameState == GameState.EndGameScreen &&
                    GameManager.Instance.GameResult == GameResult.Success)
                {
                    // LevelIndex is zero-based, so adding 1 gives a 1-based number: index 4 is
                    // logged as "5".
                    LogEvent(ActivityEvent.BACK_TO_MAIN_MENU_SUCCESS_LEVEL, new Dictionary<string, string> { { "LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString() } });
                }
                else
                {
                    LogEvent(ActivityEvent.BACK_TO_MAIN_MENU_FAIL_LEVEL, new Dictionary<string, string> { { "LevelNumber", (GameManager.Instance.LevelIndex + 1).ToString() } });
                }
            }

            // A tracked level that was never completed counts as skipped. Its restart count and
            // fail progress are logged, and the record is then dropped, so the next
            // HandleLevelLoaded starts a fresh one.
            if(currentLevelData != null)
            {
                if (!currentLevelData.wasFinished)
                {
                    LogEvent(ActivityEvent.TRIES_SKIPPED_LEVEL,
                        new Dictionary<string, string>
                    {
                        { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() },
                        { "triesCount", currentLevelData.restartCounter.ToString()}
                    });

                    LogLevelFailProgress();
                }

                // reset currentLevelData
                currentLevelData = null;
            }
        }

        private void HandleOpeningRateThisApp()
        {
            // Both helpers are called. Each checks its own scene, and the end-screen one also
            // checks the menu, so the event is logged only by the helper whose conditions hold.
            MainMenuActivity(ActivityEvent.MAIN_MENU_RATE_ME);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RATE_ME_LEVEL);
        }

        private void HandleOpeningSharePanel()
        {
            MainMenuActivity(ActivityEvent.MAIN_MENU_SHARE);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_SHARE_LEVEL);
        }

        private void MainMenuActivity(ActivityEvent eventNameMainMenu)
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                LogEvent(eventNameMainMenu);
            }
        }

        private void EndScreenActivityWithLevel(ActivityEvent eventNameEndScreen)
        {
            // Logs only while EndGameMenu is the current menu in the game scene.
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == endGameMenuName && GameManager.Instance != null)
            {
                LogEvent(eventNameEndScreen, new Dictionary<string, string> { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() } });
            }
        }

        private void HandleMenuOpen(MenuWindow menuWindow)
        {
            // menuWindow is the window being opened, and CurrentMenu is checked on its own.
            // Opening the unlock window logs UNLOCK_FOR_FREE_LEVEL when CurrentMenu is Levels and
            // END_SCREEN_NEXT_LEVEL when it is EndGameMenu.
            if (MenuManager.Instance.CurrentMenu != null && UnlockLevel.Instance != null && menuWindow.name == UnlockLevel.Instance.menuName)
            {
                if (MenuManager.Instance.CurrentMenu.name == levelsMenuName)
                {
                    LogEvent(ActivityEvent.UNLOCK_FOR_FREE_LEVEL, new Dictionary<string, string> { { "LevelID", UnlockLevel.Instance.LevelID.ToString() } });
                }
                else if (MenuManager.Instance.CurrentMenu.name == endGameMenuName)
                {
                    LogEvent(ActivityEvent.END_SCREEN_NEXT_LEVEL, new Dictionary<string, string> { { "LevelID", UnlockLevel.Instance.LevelID.ToString() } });
                }
            }

            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                if(menuWindow.name == settingsMenuName)
                {
                    LogEvent(ActivityEvent.MAIN_MENU_OPTIONS);
                }
                else if(menuWindow.name == storeMenuName)
                {
                    LogEvent(ActivityEvent.MAIN_MENU_STORE);
                }
            }
            else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                // In the game scene, opening the store counts as coming from the end screen only
                // when the last WindowsCycle entry is EndGameMenu. The Count > 0 test prevents
                // indexing at -1.
                if (menuWindow.name == storeMenuName && MenuManager.Instance.WindowsCycle.Count > 0 && MenuManager.Instance.WindowsCycle[MenuManager.Instance.WindowsCycle.Count - 1].name == endGameMenuName)
                {
                    LogEvent(ActivityEvent.END_SCREEN_STORE_LEVEL, new Dictionary<string, string> { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() } });
                }
            }
        }
               
        private void HandleGameModeChanged(GameMode gameMode)
        {
            if(UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
            {
                // && binds tighter than ||, so a mode change counts as a play-button press when
                // exactly one window is in the cycle and the current menu is Open, or when two are
                // and it is still Opening.
                if(MenuManager.Instance.WindowsInCycle == 1 && MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Open
                    || MenuManager.Instance.WindowsInCycle == 2 && MenuManager.Instance.CurrentMenu.CurrentMenuState == MenuWindow.MenuState.Opening)
                {
                    // Produces "PLAY_BUTTON_" followed by the mode name in upper case.
                    LogEvent(ActivityEvent.PLAY_BUTTON + "_" + gameMode.ToString().ToUpper());
                    // The FirstModeSelectLogged pref gates the first-launch event. While it reads
                    // 0 the event is logged and the pref is set to 1, so this fires once for as
                    // long as the pref persists.
                    if(RemotePrefsAgent.GetInt(PrefNamesInt.FirstModeSelectLogged.ToString()) == 0)
                    {
                        LogEvent(ActivityEvent.PLAY_BUTTON_FIRST_LAUNCH + "_" + gameMode.ToString().ToUpper());
                        RemotePrefsAgent.SetInt(PrefNamesInt.FirstModeSelectLogged.ToString(), 1);
                    }
                }
            }
        }

        /// <summary>
        /// The ad-outcome handlers share one pattern: the enum name, "_", and the variant name,
        /// with the menu context as the parameter.
        /// </summary>
        private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var eventMenuContext = CreateEventMenuContext();
            LogEvent(ActivityEvent.VIDEO_AD_FAIL + "_" + videoAdVariant.ToString(), eventMenuContext);
        }

        private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var eventMenuContext = CreateEventMenuContext();
            LogEvent(ActivityEvent.VIDEO_AD_CANCEL + "_" + videoAdVariant.ToString(), eventMenuContext);
        }

        private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var eventMenuContext = CreateEventMenuContext();
            LogEvent(ActivityEvent.VIDEO_AD_SUCCESS + "_" + videoAdVariant.ToString(), eventMenuContext);
        }

        private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            var eventMenuContext = CreateEventMenuContext();
            LogEvent(ActivityEvent.VIDEO_AD_REQUESTED + "_" + videoAdVariant.ToString(), eventMenuContext);

            // A CRASH-variant request also logs VIDEO_AD_CONTINUE with the current levelData.
            if((videoAdVariant == VideoAdRequest.VideoAdVariant.CRASH) && (GameManager.Instance != null))
            {
                LogEvent(ActivityEvent.VIDEO_AD_CONTINUE, levelData);
            }
        }

        private void HandleMoreGamesOpen()
        {            
            // With no current menu, the "menu" parameter is sent as an empty string instead of
            // being left out.
            MenuWindow currMenu = MenuManager.Instance.CurrentMenu;
            string windowName = string.Empty;
            if (currMenu != null)
            {
                windowName = currMenu.name;
            }

            Dictionary<string, string> parameters= new Dictionary<string, string>();
            parameters["menu"] = windowName;

            LogEvent(ActivityEvent.MORE_GAMES, parameters);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_MORE_GAMES_LEVEL);
        }
                
        /// <summary>
        /// StoreKit start maps to PURCHASE_STARTED, purchase start to STORE_POPUP_OPENED, and
        /// success to PURCHASE_FINISHED, each followed by "_" and the purchase name.
        /// </summary>
        void HandleInAppPurchuaseStoreKitStarted(string iapName)
        {
            LogEvent(ActivityEvent.PURCHASE_STARTED + "_" + iapName, CreateEventMenuContext());
        }

        void HandleInAppPurchuaseStarted(string iapName)
        {
            LogEvent(ActivityEvent.STORE_POPUP_OPENED + "_" + iapName, CreateEventMenuContext());
        }

        void HandleInAppPurchuaseSuccess(string iapName)
        {
            LogEvent(ActivityEvent.PURCHASE_FINISHED + "_" + iapName,  CreateEventMenuContext());
        }

        /// <summary>
        /// The value of "MenuWindow" is the scene name with every "_Low" removed, then "_", then
        /// one of four forms. For example, scene "Main_Low", menu "EndGameMenu" and popup "Shop"
        /// give "Main_EndGameMenu_Popup_Shop". With only a popup it is "Main_Popup_Shop", and with
        /// nothing open it is "Main_NONE".
        /// </summary>
        private Dictionary<string, string> CreateEventMenuContext()
        {
            Dictionary<string, string> eventMenuContext = new Dictionary<string, string>();
            
            string menuWindowName = string.Empty;

            if (MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentPopupMenu != null)
            {
                menuWindowName = MenuManager.Instance.CurrentMenu.name + "_Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            }
            else if (MenuManager.Instance.CurrentMenu != null)
            {
                menuWindowName = MenuManager.Instance.CurrentMenu.name;
            }
            else if (MenuManager.Instance.CurrentPopupMenu != null)
            {
                menuWindowName = "Popup_" + MenuManager.Instance.CurrentPopupMenu.name;
            }
            else
            {
                menuWindowName = "NONE";
            }

            eventMenuContext["MenuWindow"] = UnitySceneManager.CurrentSceneName.Replace("_Low", string.Empty)+"_"+menuWindowName;
            
            return eventMenuContext;
        }

        /// <summary>
        /// The event parameters are ignored, and levelData from the last GameManager init is
        /// logged. An unlock with Levels current logs VIDEO_AD_UNLOCK, one with EndGameMenu current
        /// logs VIDEO_AD_SKIP_LEVEL, and any other menu logs nothing.
        /// </summary>
        void HandleLevelUnlocked(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex)
        {
            MenuWindow currMenu = MenuManager.Instance.CurrentMenu;
            if (currMenu != null)
            {
                if (currMenu.name == levelsMenuName)
                {
                    LogEvent(ActivityEvent.VIDEO_AD_UNLOCK, levelData);
                }
                else if (currMenu.name == endGameMenuName)
                {
                    LogEvent(ActivityEvent.VIDEO_AD_SKIP_LEVEL, levelData);
                }
            }
        }


        void HandleVideoAdCycleStarted(VideoAdRequest.VideoAdVariant videoAdVariant)
        {
            if (GameManager.Instance != null && GameManager.Instance.GameState == GameState.CheckingContinue)
            {
                LogEvent(ActivityEvent.VIDEO_AD_CRASH, levelData);
            }
        }

        private void HandleMenuOpened(MenuWindow menuWindow)
        {
            // Opening the game-mode window inside the game scene is counted as a request to
            // restart in another mode.
            if (menuWindow.name == gameModeMenuName && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                LogEvent(ActivityEvent.RESTART_GAME_MODE_OPENED, levelData);
            }
        }      

        void HandleGameManagerInstanceInit()
        {
            // Builds a level number that runs on across modes. Level-list lengths are summed for
            // each mode before the current one in GameModeOrder, and the number in the level name
            // is added. With order [A, B], current mode B, A holding 20 levels and name "level3",
            // the result is 23. If the current mode is absent from the order, every mode's count
            // is summed. Null lists add nothing.
            GameMode[] gameModeOrder = ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.GameModeOrder;

            int currLevelIndex = 0;
            for (int i = 0; i < gameModeOrder.Length; i++)
            {
                if (gameModeOrder[i] == GameSettings.Instance.levelSettings.GameMode)
                {
                    break;
                }
                string[] levelList = ParkingGame.Levels.LevelDataManager.Instance.GetLevelList(gameModeOrder[i]);
                if(levelList != null)
                {
                    currLevelIndex += levelList.Length;
                }
            }

            // Removes every case-sensitive "level" in the name. If the rest does not parse as an
            // integer, the full original name is logged instead.
            string levelNameLog = GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty);
            {
                int levelnum;
                if (int.TryParse(levelNameLog, out levelnum))
                {
                    levelNameLog = (currLevelIndex + levelnum).ToString();
                }
                else
                {
                    levelNameLog = GameSettings.Instance.levelSettings.LevelName;
                }
            }

            // Rebuilt on every GameManager init, so the handlers always log the most recently
            // initialized level's settings.
            levelData = new Dictionary<string, string>()
            {
                { gameModeMenuName,GameSettings.Instance.levelSettings.GameMode.ToString() },
                { "GameDifficulty", GameSettings.Instance.levelSettings.GameDifficulty.ToString() },
                { "Vehicle", GameSettings.Instance.levelSettings.VehicleType.ToString() },
                { "Level", levelNameLog },
                { "GameMode_Level", GameSettings.Instance.levelSettings.GameMode.ToString() + "_" + GameSettings.Instance.levelSettings.LevelName }
            };

            // These are events on the new GameManager instance, so they are hooked again for each
            // instance that initializes.
            GameManager.Instance.GameStarted += HandleGameStarted;
            GameManager.Instance.GameFinished += HandleGameFinished;
            GameManager.Instance.GameRestart += HandleGameRestart;

            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            GameStateRecorder.Instance.StateChanged += HandleRecorderStateChanged;
        }        

        void HandleRecorderStateChanged(GameStateRecorder.RecorderState recordingState)
        {
            // Only the Rewinding state counts, and each change into it adds one rewind.
            if(recordingState == GameStateRecorder.RecorderState.Rewinding)
            {
                if(currentLevelData != null)
                {
                    currentLevelData.rewindCounter++;
                }
            }
        }

        void HandleLevelLoaded()
        {
            // If the same level and mode load again, such as after a restart, this returns early
            // and the restart and rewind counts carry over. A different level first logs the old
            // one's skip, if it was unfinished, and is then tracked fresh.
            if(currentLevelData != null)
            {
                UnityEngine.Debug.Log("Curr lvl Data = " + currentLevelData.levelName + ", " + currentLevelData.gameMode);
                if (GameSettings.Instance.levelSettings.LevelName != currentLevelData.levelName
                    || GameSettings.Instance.levelSettings.GameMode != currentLevelData.gameMode)
                {
                    if (!currentLevelData.wasFinished)
                    {
                        LogEvent(ActivityEvent.TRIES_SKIPPED_LEVEL,
                            new Dictionary<string, string>
                            {
                                { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() },
                                { "triesCount", currentLevelData.restartCounter.ToString() }
                            });

                        LogLevelFailProgress();
                    }
                }
                else
                {
                    // Same level reloaded: keep tracking the current data
                    return;
                }
            }
            
            currentLevelData = new CurrentLevelData();
            currentLevelData.levelName = GameSettings.Instance.levelSettings.LevelName;
            currentLevelData.gameMode = GameSettings.Instance.levelSettings.GameMode;
            // A level that already has stars starts as finished. The tries and rewinds events in
            // HandleGameFinished are therefore logged only when the level is first completed, and
            // later skips are not reported.
            currentLevelData.wasFinished = GameManager.Instance.CurrentScoreData.StarCount > 0;
        }

        void HandleGameRestart()
        {
            LogEvent(ActivityEvent.RESTARTED, levelData);
            EndScreenActivityWithLevel(ActivityEvent.END_SCREEN_RETRY_LEVEL);

            if (currentLevelData != null)
            {
                // triesCount in the tries events is this counter, so it counts restarts and not
                // starts.
                currentLevelData.restartCounter++;
            }
        }

        void HandleGameStarted()
        {
            LogEvent(ActivityEvent.STARTED, levelData);
        }

        void HandleGameFinished()
        {
            // A Failed result logs CRASHED and the fail-progress bucket; any other result logs
            // FINISHED.
            if(GameManager.Instance.GameResult == GameResult.Failed)
            {
                LogEvent(ActivityEvent.CRASHED, levelData);
                LogLevelFailProgress();
            }
            else
            {
                LogEvent(ActivityEvent.FINISHED, levelData);
            }

            // Sessions:
            if(currentLevelData != null && !currentLevelData.wasFinished && GameManager.Instance.GameResult == GameResult.Success)
            {
                LogEvent(ActivityEvent.TRIES_FINISHED_LEVEL, new Dictionary<string, string> { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }, { "triesCount", currentLevelData.restartCounter.ToString() } });
                LogEvent(ActivityEvent.REWINDS_USED_LEVEL, new Dictionary<string, string> { { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }, { "rewindCount", currentLevelData.rewindCounter.ToString() } });
                currentLevelData.wasFinished = true;
            }
        }

        private void LogLevelFailProgress()
        {
            // The Count > 0 test keeps a zero-waypoint level from dividing by zero. Without
            // waypoints nothing is logged.
            if(WaypointManager.Instance != null && WaypointManager.Instance.Count > 0)
            {
                float progress = (float)WaypointManager.Instance.ActiveWaypointIndex / (float)WaypointManager.Instance.Count;
                ActivityEvent failProgressEvent;
                // Bucket upper bounds are inclusive. With 12 waypoints, index 3 gives 0.25 (first
                // quarter), 4 gives 0.33 (second), 9 gives 0.75 (third) and 10 gives 0.83
                // (fourth).
                if(progress <= 0.25f)
                {
                    failProgressEvent = ActivityEvent.FAILED_IN_FIRST_QUARTER_LEVEL;
                }
                else if(progress <= 0.5f)
                {
                    failProgressEvent = ActivityEvent.FAILED_IN_SECOND_QUARTER_LEVEL;
                }
                else if (progress <= 0.75f)
                {
                    failProgressEvent = ActivityEvent.FAILED_IN_THIRD_QUARTER_LEVEL;
                }
                else
                {
                    failProgressEvent = ActivityEvent.FAILED_IN_FOURTH_QUARTER_LEVEL;
                }

                LogEvent(failProgressEvent,
                    new Dictionary<string, string>()
                    {
                        { "LevelIndex", (GameManager.Instance.LevelIndex + 1).ToString() }
                    }
                );
            }
        }

        /// <summary>
        /// Every overload ends in PluginManager.LogEvent. The enum overloads send the member's
        /// name.
        /// </summary>
        void LogEvent(ActivityEvent activityEvent)
        {
            LogEvent(activityEvent.ToString());
        }

        void LogEvent(string activityEventName)
        {
            PluginManager.LogEvent(activityEventName);
        }


        void LogEvent(ActivityEvent activityEvent, Dictionary<string, string> parameters)
        {
            LogEvent(activityEvent.ToString(), parameters);
        }

        void LogEvent(string activityEvent, Dictionary<string, string> parameters)
        {
            // ToString on a string returns the same string, so the name passes through unchanged.
            PluginManager.LogEvent(activityEvent.ToString(), parameters);
        }
    }
}
