// Stand-in for the plug-in hub's PluginManager (remote parameters); the host sets the parameters it wants served.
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
}
