/// <summary>
/// Declares no named values; a TimeoutBehaviour field starts at 0.
/// </summary>
public enum TimeoutBehaviour
{
}
