namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// The sides of a crossing, numbered around it: side + 1 is to the right, side + 2 opposite.
    /// </summary>
    public enum CrossroadSide
    {
        Bottom,
        Right,
        Top,
        Left
    }
}
