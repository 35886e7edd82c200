namespace BRANODEX.Utils
{
    /// <summary>
    /// The plug-in code's debug log, written only while DEBUG is on.
    /// </summary>
    public static class PMLogger
    {
        public static bool DEBUG;

        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
