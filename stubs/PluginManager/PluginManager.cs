// Stand-in for the plug-in hub's PluginManager (remote parameters, analytics events): the host sets the parameters it wants served and reads the events logged.
using System.Collections.Generic;

public static class PluginManager
{
    /// <summary>The remote parameters the hub would have fetched; empty by default.</summary>
    public static readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

    /// <summary>An unset parameter reads as string.Empty.</summary>
    public static string GetParameter(string key)
    {
        string value;
        return Parameters.TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>The analytics events logged, oldest first, each with its parameters (null when it has none).</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void LogEvent(string eventName)
    {
        LogEvent(eventName, null);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        LoggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
    }

    /// <summary>No ad is ever shown.</summary>
    public static bool IsAdVisible()
    {
        return false;
    }
}
