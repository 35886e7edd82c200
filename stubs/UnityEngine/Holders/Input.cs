// Stand-in for the Unity engine's input (UnityEngine.Input, KeyCode): key states the host sets through InputHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }
    }

    // Not Unity API: the host's side of Input. A key pressed or released stays so for the current
    // frame, until EndFrame is called.
    public static class InputHost
    {
        public static void PressKey(KeyCode key)
        {
            Input.held.Add(key);
            Input.pressed.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.held.Remove(key);
            Input.released.Add(key);
        }

        public static void EndFrame()
        {
            Input.pressed.Clear();
            Input.released.Clear();
        }

        public static void Reset()
        {
            Input.held.Clear();
            Input.pressed.Clear();
            Input.released.Clear();
        }
    }
}
