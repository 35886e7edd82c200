/// <summary>
/// Names of the remote parameters the game reads through <see cref="PluginManagerUtil"/>.
/// </summary>
public enum RemoteParamName
{
    DISPLAY_BUILD_INFO,
    SALE_POPUP
}
