using System;
using System.Collections;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Decides how a crash ends the round: after the given wait it tells that the game should end
    /// as lost. A new load of the level, a restart's or a reload's in place, drops a crash still
    /// waiting.
    /// </summary>
    public class CrashHandling : MonoBehaviour
    {
        public enum CrashContext
        {
            EndAreaCrash
        }

        public enum CrashHandlingResult
        {
            Lose
        }

        public static CrashHandling Instance { get; private set; }

        public event Action<CrashHandlingResult> ShouldGameEnd = delegate { };

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            LevelDataManager.Instance.LevelLoadingStarted += StopAllCoroutines;
            if (GameStateRecorder.Instance != null)
            {
                GameStateRecorder.Instance.StateChanged += HandleRecorderStateChanged;
            }
        }

        void OnDestroy()
        {
            LevelDataManager.Instance.LevelLoadingStarted -= StopAllCoroutines;
        }

        public void StartCrashHandlingProcess(CrashContext context, float delaySeconds)
        {
            StartCoroutine(EndGameAfter(delaySeconds));
        }

        IEnumerator EndGameAfter(float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            ShouldGameEnd(CrashHandlingResult.Lose);
        }

        /// <summary>
        /// A rewind drops the crash still waiting, as it re-arms the end zones.
        /// </summary>
        void HandleRecorderStateChanged(GameStateRecorder.RecorderState state)
        {
            if (state == GameStateRecorder.RecorderState.Rewinding)
            {
                StopAllCoroutines();
            }
        }
    }
}
