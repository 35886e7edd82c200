// Stand-in for the Unity engine's input (UnityEngine.Input, KeyCode): key releases the host makes through Engine.ReleaseKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }
    }
}
