namespace AndroidTools
{
    /// <summary>
    /// How far the device quality check has come: not yet run, measuring the frame rate, or done.
    /// </summary>
    public enum FirstRunState
    {
        FirstRun,
        FirstRunNotInGame,
        FirstRunDone
    }
}
