// Stand-in for the Unity engine's screen information (UnityEngine.Screen): values the host may set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
