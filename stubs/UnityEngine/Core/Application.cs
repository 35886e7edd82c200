// Stand-in for the Unity engine's UnityEngine.Application: paths, frame rate, reachability, scene loading; the host may set the data path and reachability.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>A folder the host may set; by default one under the system's temporary folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "ParkingGame", "persistent");

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>This machine has no network, so the default is NotReachable; the host may set another.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        /// <summary>The name of the scene the host says is loaded.</summary>
        [Obsolete("Use SceneManager")]
        public static string loadedLevelName { get; set; } = string.Empty;

        /// <summary>Destroys the objects of the scene (not those kept with DontDestroyOnLoad) and names the new scene
        /// loaded; the host builds the new scene's objects, since scenes are not written.</summary>
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in Engine.LiveGameObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad))
            {
                Object.Destroy(go);
            }
            loadedLevelName = name;
        }
    }
}
