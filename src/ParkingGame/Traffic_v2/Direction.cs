namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Where a traffic car turns at a crossing.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Straight
    }
}
