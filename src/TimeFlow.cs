/// <summary>
/// Declares no named values; an unset TimeFlow field holds 0.
/// </summary>
public enum TimeFlow
{
}
