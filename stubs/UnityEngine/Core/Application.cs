// Stand-in for the Unity engine's UnityEngine.Application: paths, frame rate, reachability; the host may set the data path and reachability.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>A folder the host may set; by default one under the system's temporary folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "ParkingGame", "persistent");

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>This machine has no network, so the default is NotReachable; the host may set another.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        /// <summary>The name of the scene the host says is loaded.</summary>
        [Obsolete("Use SceneManager")]
        public static string loadedLevelName { get; set; } = string.Empty;
    }
}
