// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI): draws nothing, no button is ever clicked.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }
}
