/// <summary>
/// Declares no named values, so a ScoringMode field defaults to 0.
/// </summary>
public enum ScoringMode
{
}
