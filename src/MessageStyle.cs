/// <summary>
/// The styles a shown message can take, kept in MessageDisplayManager.Style.
/// </summary>
public enum MessageStyle
{
    /// <summary>
    /// The style used by the one-argument DisplayMessage.
    /// </summary>
    Warning
}
