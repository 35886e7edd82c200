/// <summary>
/// The kind of ad sequence a reader holds.
/// </summary>
public enum PMSequenceType
{
}
