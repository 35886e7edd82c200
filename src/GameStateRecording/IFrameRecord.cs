namespace GameStateRecording
{
    /// <summary>
    /// One recorded frame of an object's state; a FrameTime of -1 marks a slot that holds none.
    /// </summary>
    public interface IFrameRecord
    {
        float FrameTime { get; set; }
    }
}
