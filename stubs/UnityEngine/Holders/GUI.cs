// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI): draws nothing; a button is clicked only by a click the host makes with Engine.ClickGUI.
namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>The host's click for the current frame's OnGUI pass, in GUI pixels from the top left.</summary>
        internal static Vector2? click;

        public static void Label(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return click.HasValue && position.Contains(click.Value);
        }
    }
}
