using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Decides how a crash ends the round: after the given wait it tells that the game should end
    /// as lost. A restart drops a crash still waiting.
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
            GameManager.Instance.GameRestart += StopAllCoroutines;
            if (GameStateRecorder.Instance != null)
            {
                GameStateRecorder.Instance.StateChanged += HandleRecorderStateChanged;
            }
        }

        void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameRestart -= StopAllCoroutines;
            }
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
