namespace GameStateRecording
{
    /// <summary>
    /// The recorded state of one object: its ring of frame records and what else it keeps.
    /// </summary>
    public interface IObjectState
    {
    }
}
