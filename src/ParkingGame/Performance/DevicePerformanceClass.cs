namespace ParkingGame.Performance
{
    /// <summary>
    /// Device speed classes, slowest first.
    /// </summary>
    public enum DevicePerformanceClass
    {
        Slow,
        Medium,
        Fast
    }
}
