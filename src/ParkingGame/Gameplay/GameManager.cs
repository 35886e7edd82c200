using System;
using System.Collections;
using System.Linq;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Runs a level in the game scene: loads the level that GameSettings names with the vehicle that
    /// the game config names for it, starts the game and counts its time, and ends it through the
    /// end-game animation, with Success when a finish monitor fires or Failed when the round is
    /// lost; the end screen opens the end menu before the game's end is told, so that what that
    /// menu holds hears it.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }

        /// <summary>
        /// Raised from Awake, when a new GameManager has become the Instance.
        /// </summary>
        public static event Action InstanceInit;

        public event Action LevelLoaded = delegate { };

        public event Action VehicleLoaded = delegate { };

        public event Action GameStarted = delegate { };

        public event Action GameFinished = delegate { };

        public event Action GameRestart = delegate { };

        public GameState GameState { get; private set; }

        public GameResult GameResult { get; private set; }

        /// <summary>
        /// Seconds of play since the game started; it stops counting when the game ends.
        /// </summary>
        public float ElapsedTime { get; internal set; }

        public bool IsGameStarted
        {
            get { return GameState == GameState.Playing; }
        }

        public bool IsLevelLoaded { get; private set; }

        public Vehicle Vehicle { get; private set; }

        public LevelSettings CurrentLevelSettings { get; private set; }

        /// <summary>
        /// The end-game animation that sits on this object.
        /// </summary>
        public EndGameAnimation EndGameAnimation
        {
            get { return GetComponent<EndGameAnimation>(); }
        }

        void Awake()
        {
            Instance = this;
            if (InstanceInit != null)
            {
                InstanceInit();
            }
        }

        void Start()
        {
            EndGameAnimation.AnimationFinished += HandleAnimationFinished;
            CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEnd;
            LoadLevel();
        }

        void Update()
        {
            if (GameState == GameState.Playing)
            {
                ElapsedTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Loads (or reloads in place) the level that GameSettings names and starts the game on it
        /// on the next frame, once the placed elements have started.
        /// </summary>
        public void LoadLevel()
        {
            // A start still pending from an earlier load is dropped.
            StopAllCoroutines();
            IsLevelLoaded = false;
            GameState = GameState.WaitingForPlayer;
            var levelSettings = GameSettings.Instance.levelSettings;
            // The level is played with the vehicle that the game config names for it.
            VehicleType vehicleType;
            if (GameConfiguration.GameConfigDataManager.Instance.Config.TryGetVehicleType(levelSettings.GameMode, levelSettings.LevelName, out vehicleType))
            {
                levelSettings.VehicleType = vehicleType;
            }
            CurrentLevelSettings = LevelDataManager.Instance.LoadLevel(levelSettings.LevelName, levelSettings.GameMode);
            CurrentScoreData = LoadScoreData();

            var elements = LevelElementManager.Instance.Elements.ToList();
            foreach (var finishMonitor in elements.OfType<GameFinishMonitor>())
            {
                finishMonitor.FinishGame += HandleFinishGame;
            }
            var vehicleElement = elements.FirstOrDefault(x => LevelDataManager.Instance.IsCarPath(x.elementPath));
            Vehicle = vehicleElement == null ? null : vehicleElement.GetComponent<Vehicle>();
            Garage.GarageUpgrades.LoadUpgradedUnityCarSettings(levelSettings.VehicleType);
            StartCoroutine(StartGame());
        }

        IEnumerator StartGame()
        {
            yield return null;
            IsLevelLoaded = true;
            LevelLoaded();
            VehicleLoaded();

            ElapsedTime = 0f;
            GameState = GameState.Playing;
            GameStarted();
        }

        /// <summary>
        /// Stops a running end-game animation, tells the listeners and plays the level again.
        /// </summary>
        public void RestartLevel()
        {
            if (EndGameAnimation.IsPlaying)
            {
                EndGameAnimation.Cancel();
            }
            GameRestart();
            LoadLevel();
        }

        /// <summary>
        /// Ends the running game with the given result once the end-game animation has played.
        /// </summary>
        public void PlayEndGameAnimation(GameResult result)
        {
            if (GameState != GameState.Playing)
            {
                return;
            }
            GameResult = result;
            GameState = GameState.EndGameAnimation;
            EndGameAnimation.Play();
        }

        public void StartCrashHandlingProcess(CrashHandling.CrashContext context, float delaySeconds)
        {
            CrashHandling.Instance.StartCrashHandlingProcess(context, delaySeconds);
        }

        void HandleFinishGame()
        {
            PlayEndGameAnimation(GameResult.Success);
        }

        void HandleShouldGameEnd(CrashHandling.CrashHandlingResult result)
        {
            if (result == CrashHandling.CrashHandlingResult.Lose)
            {
                PlayEndGameAnimation(GameResult.Failed);
            }
        }

        void HandleAnimationFinished()
        {
            GameState = GameState.EndGameScreen;
            SaveScore();
            MenuManager.Instance.OpenMenu("EndGameMenu", true);
            GameFinished();
            CurrentScoreData = LoadScoreData();
            LevelDataReloaded();
        }

        /// <summary>
        /// Raised after a game has ended, once the level's saved score has been read again with the
        /// game's result in it.
        /// </summary>
        public event Action LevelDataReloaded = delegate { };

        /// <summary>
        /// The result of the game that has just ended: its stars and its time.
        /// </summary>
        public LevelScoreData Score { get; private set; }

        /// <summary>
        /// The best result saved for the level; until the game has ended it is the one saved before.
        /// </summary>
        public LevelScoreData CurrentScoreData { get; private set; }

        /// <summary>
        /// The level's place in its mode's level list, from 0; -1 when it is not listed.
        /// </summary>
        public int LevelIndex
        {
            get
            {
                var levelSettings = GameSettings.Instance.levelSettings;
                return Array.IndexOf(LevelDataManager.Instance.GetLevelList(levelSettings.GameMode), levelSettings.LevelName);
            }
        }

        /// <summary>
        /// Whether a level follows this one and is open: a level opens once the one before it has
        /// stars.
        /// </summary>
        public bool NextUnlocked
        {
            get
            {
                GameMode gameMode = GameSettings.Instance.levelSettings.GameMode;
                return GetNextLevelName(ref gameMode, LevelIndex) != null && LoadScoreData().StarCount > 0;
            }
        }

        /// <summary>
        /// The level after the given one in the mode; after the mode's last level, the first level
        /// of the next mode in the config's mode order, and the mode is changed to it. Null when no
        /// level follows.
        /// </summary>
        public string GetNextLevelName(ref GameMode gameMode, int levelIndex)
        {
            string[] levels = LevelDataManager.Instance.GetLevelList(gameMode);
            if (levelIndex + 1 < levels.Length)
            {
                return levels[levelIndex + 1];
            }
            GameMode[] modeOrder = GameConfiguration.GameConfigDataManager.Instance.Config.GameModeOrder;
            int modeIndex = Array.IndexOf(modeOrder, gameMode);
            if (modeIndex >= 0 && modeIndex + 1 < modeOrder.Length && LevelDataManager.Instance.GetLevelList(modeOrder[modeIndex + 1]).Length > 0)
            {
                gameMode = modeOrder[modeIndex + 1];
                return LevelDataManager.Instance.GetLevelList(gameMode)[0];
            }
            return null;
        }

        private LevelScoreData LoadScoreData()
        {
            var levelSettings = GameSettings.Instance.levelSettings;
            return LevelScoreDataManager.Instance.LoadLevelScore(levelSettings.GameMode, levelSettings.GameDifficulty, levelSettings.VehicleType, levelSettings.LevelName);
        }

        /// <summary>
        /// A won game earns 3 stars within the level's target time, 2 within twice that time and 1
        /// after; a lost one earns none. The level keeps its best result.
        /// </summary>
        private void SaveScore()
        {
            int stars = GameResult != GameResult.Success ? 0
                : ElapsedTime <= CurrentLevelSettings.TargetTime ? 3
                : ElapsedTime <= 2 * CurrentLevelSettings.TargetTime ? 2 : 1;
            Score = new LevelScoreData { StarCount = stars, TimeBest = ElapsedTime };
            var levelSettings = GameSettings.Instance.levelSettings;
            LevelScoreDataManager.Instance.SaveLevelScore(levelSettings.GameMode, levelSettings.GameDifficulty, levelSettings.VehicleType, levelSettings.LevelName, Score);
        }

        /// <summary>
        /// Seconds added to the elapsed time as penalties when runs are compared; nothing in the
        /// game gives a penalty, so it stays 0.
        /// </summary>
        public float PenaltyTime { get; private set; }
    }
}
