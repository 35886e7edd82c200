namespace ParkingGame.Performance
{
    /// <summary>
    /// The performance class of this device; Fast until it is set otherwise.
    /// </summary>
    public class DevicePerformance
    {
        private static DevicePerformance instance;

        public static DevicePerformance Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DevicePerformance();
                }
                return instance;
            }
        }

        public DevicePerformanceClass PerformanceClass { get; private set; } = DevicePerformanceClass.Fast;

        public void SetPerformanceClass(DevicePerformanceClass performanceClass)
        {
            PerformanceClass = performanceClass;
        }

        /// <summary>
        /// Whether this device is of the given class or a slower one.
        /// </summary>
        public bool ClassSlowerEqual(DevicePerformanceClass performanceClass)
        {
            return PerformanceClass <= performanceClass;
        }

        /// <summary>
        /// Lets shaders draw their detailed versions only on devices faster than Slow.
        /// </summary>
        public void SetShaders()
        {
            UnityEngine.Shader.globalMaximumLOD = ClassSlowerEqual(DevicePerformanceClass.Slow) ? 200 : int.MaxValue;
        }
    }
}
