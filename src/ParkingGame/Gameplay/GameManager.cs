using System;
using System.Linq;
using ParkingGame.Levels;
using Settings;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Runs a level in the game scene: loads the level that GameSettings names, takes its vehicle,
    /// starts the game and counts its time, and ends it through the end-game animation, with
    /// Success when a finish monitor fires or Failed when the round is lost.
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
        public float ElapsedTime { get; private set; }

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
        /// Loads (or reloads in place) the level that GameSettings names and starts the game on it.
        /// </summary>
        public void LoadLevel()
        {
            IsLevelLoaded = false;
            GameState = GameState.WaitingForPlayer;
            var levelSettings = GameSettings.Instance.levelSettings;
            CurrentLevelSettings = LevelDataManager.Instance.LoadLevel(levelSettings.LevelName, levelSettings.GameMode);

            var elements = LevelElementManager.Instance.Elements.ToList();
            foreach (var finishMonitor in elements.OfType<GameFinishMonitor>())
            {
                finishMonitor.FinishGame += HandleFinishGame;
            }
            var vehicleElement = elements.FirstOrDefault(x => LevelDataManager.Instance.IsCarPath(x.elementPath));
            Vehicle = vehicleElement == null ? null : vehicleElement.GetComponent<Vehicle>();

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
            GameFinished();
        }

        /// <summary>
        /// Seconds added to the elapsed time as penalties when runs are compared; nothing in the
        /// game gives a penalty, so it stays 0.
        /// </summary>
        public float PenaltyTime { get; private set; }
    }
}
