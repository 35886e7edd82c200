// Stand-in for the Unity engine's UnityEngine.AudioListener: a holder of the global audio pause, plays nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
