namespace PluginAgents
{
    /// <summary>
    /// Names of the int preferences kept through RemotePrefsAgent.
    /// </summary>
    public enum PrefNamesInt
    {
        FirstModeSelectLogged
    }
}
