using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Levels
{
    /// <summary>
    /// The on-screen distance bar of a follow level. Progress fills the bar (1 at the nearest allowed
    /// distance, 0 at the farthest); the bar's two zone changes split it into too far, just right and
    /// too close, and a warning timer counts down while the player is out of range.
    /// </summary>
    public class FollowIndicator : MonoBehaviour
    {
        public enum DistanceBracket
        {
            JustRight,
            TooClose,
            TooFar
        }

        /// <summary>
        /// A bar whose colour changes where the progress reaches each zone's changeValue, given in
        /// ascending order.
        /// </summary>
        [Serializable]
        public class ProgressBar
        {
            public ColorZone[] colorZones = { new ColorZone(), new ColorZone() };

            /// <summary>
            /// How many change values the progress has reached, -1 until it is placed on the zones.
            /// </summary>
            public int zone { get; internal set; } = -1;

            /// <summary>
            /// Takes new change values: the next progress is placed on the zones afresh.
            /// </summary>
            public void InitColorZones()
            {
                zone = -1;
            }

            internal int ZoneOf(float progress)
            {
                int reached = 0;
                while (reached < colorZones.Length && progress >= colorZones[reached].changeValue)
                {
                    reached++;
                }
                return reached;
            }
        }

        [Serializable]
        public class ColorZone
        {
            public float changeValue;
        }

        /// <summary>
        /// The marker over the followed car, raised by the offset for the camera in use.
        /// </summary>
        [Serializable]
        public class TargetMarker
        {
            public Transform worldTarget;
            public Vector3 targetOffsetCabCam;
            public Vector3 targetOffsetOutsideCam;
        }

        public static FollowIndicator Instance { get; private set; }

        public ProgressBar barProgress = new ProgressBar();

        public TargetMarker carIndicator = new TargetMarker();

        /// <summary>
        /// Raised when the progress moves into another zone of the bar.
        /// </summary>
        public event Action<DistanceBracket> WarningDistanceChanged = delegate { };

        /// <summary>
        /// Raised when the warning timer runs out.
        /// </summary>
        public event Action DistanceTimePassed = delegate { };

        /// <summary>
        /// Nothing in the game starts a lost-visibility timer, so this is never raised.
        /// </summary>
        public event Action VisibilityTimePassed;

        public bool IsEnabled { get; private set; }

        public DistanceBracket distance { get; private set; }

        public float Progress
        {
            set
            {
                int zone = barProgress.ZoneOf(value);
                if (zone != barProgress.zone)
                {
                    barProgress.zone = zone;
                    distance = zone == 0 ? DistanceBracket.TooFar : zone == 1 ? DistanceBracket.JustRight : DistanceBracket.TooClose;
                    WarningDistanceChanged(distance);
                }
            }
        }

        void Awake()
        {
            Instance = this;
        }

        public void ShowIndicator()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// Starts the warning countdown again from the given seconds.
        /// </summary>
        public void ShowDistanceTimer(float seconds)
        {
            HideDistanceTimer();
            StartCoroutine(CountDown(seconds));
        }

        public void HideDistanceTimer()
        {
            StopAllCoroutines();
        }

        IEnumerator CountDown(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            DistanceTimePassed();
        }
    }
}
