using System;
using BuildVersionInfo;
using ParkingGame.Performance;
using UnityEngine;

namespace AndroidTools
{
    /// <summary>
    /// The thresholds of the device quality check, and its first-run state, which it keeps in PlayerPrefs
    /// between starts and reads in Awake.
    /// </summary>
    public class AndroidQualityChangeManager : MonoBehaviourSingleton<AndroidQualityChangeManager>
    {
        private const string FirstRunStateKey = "FirstRunState";

        /// <summary>
        /// Megabytes of memory below which a device is slow on its first run.
        /// </summary>
        public int RAM_MemoryToSlowPerformance = 1024;

        /// <summary>
        /// Megabytes of memory below which a device is medium on its first run.
        /// </summary>
        public int RAM_MemoryToMediumPerformance = 2048;

        /// <summary>
        /// The DevicePerformanceClass that a slow device gets.
        /// </summary>
        public int slowQualityName = (int)DevicePerformanceClass.Slow;

        /// <summary>
        /// The DevicePerformanceClass that a medium device gets.
        /// </summary>
        public int mediumQualityName = (int)DevicePerformanceClass.Medium;

        /// <summary>
        /// The slowest DevicePerformanceClass whose frame rate in game is still checked.
        /// </summary>
        public int maxPerformanceLevel = (int)DevicePerformanceClass.Slow;

        public float minFPSToChangeQuality = 25f;

        public float minFPSInMenuToSlowQuality = 20f;

        public float minFPSInMenuToMediumQuality = 30f;

        private FirstRunState firstRunState;

        public bool isInitialized { get; private set; }

        /// <summary>
        /// Raised once the saved state has been read.
        /// </summary>
        public event Action IsInitializedEvent = delegate { };

        protected override void Awake()
        {
            base.Awake();
            firstRunState = (FirstRunState)PlayerPrefs.GetInt(FirstRunStateKey, (int)FirstRunState.FirstRun);
            isInitialized = true;
            IsInitializedEvent();
        }

        public FirstRunState GetFirstRunState()
        {
            return firstRunState;
        }

        public void ChangeFirstRunState(FirstRunState state)
        {
            firstRunState = state;
            PlayerPrefs.SetInt(FirstRunStateKey, (int)state);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The frame rate is measured until a measurement has been completed once.
        /// </summary>
        public bool RunFPSMesurement()
        {
            return firstRunState != FirstRunState.FirstRunDone;
        }
    }
}
