// Stand-in for the Unity engine's UnityEngine.SystemInfo: the device's memory, this machine's unless the host sets another.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Megabytes of system memory.</summary>
        public static int systemMemorySize { get; set; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
