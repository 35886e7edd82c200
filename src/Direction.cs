/// <summary>
/// A direction along the recorded time or an axis, as a sign.
/// </summary>
public enum Direction
{
    Backward = -1,
    Forward = 1
}
