namespace ParkingGame.Levels
{
    /// <summary>
    /// Keys of the element parameters that the level loader itself reads.
    /// </summary>
    public static class LevelElementParameters
    {
        /// <summary>
        /// A DevicePerformanceClass: the element is placed only on devices faster than it.
        /// </summary>
        public static readonly string MinimumPerformanceClass = "MinimumPerformanceClass";
    }
}
