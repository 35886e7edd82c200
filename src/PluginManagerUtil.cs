/// <summary>
/// Typed reads of the remote parameters that the plug-in hub serves.
/// </summary>
public static class PluginManagerUtil
{
    /// <summary>
    /// The default is returned when the parameter is unset or is not "true"/"false".
    /// </summary>
    public static bool GetRemoteParamBool(RemoteParamName paramName, bool defaultValue)
    {
        return GetRemoteParamBool(paramName.ToString(), defaultValue);
    }

    public static bool GetRemoteParamBool(string paramName, bool defaultValue)
    {
        bool value;
        return bool.TryParse(PluginManager.GetParameter(paramName), out value) ? value : defaultValue;
    }

    /// <summary>
    /// An unset parameter reads as string.Empty.
    /// </summary>
    public static string GetRemoteParameter(RemoteParamName paramName)
    {
        return PluginManager.GetParameter(paramName.ToString());
    }
}
