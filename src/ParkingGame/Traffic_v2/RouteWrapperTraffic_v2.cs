using System.Collections.Generic;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// The lanes of a traffic car's route in driving order with the one it drives in, and the
    /// crossing it came to last.
    /// </summary>
    public class RouteWrapperTraffic_v2
    {
        public TrafficCrossing lastCrossing;

        public List<TrafficLineGroup> groups = new List<TrafficLineGroup>();

        public int currentGroupIndex;

        /// <summary>
        /// Null past the route's end.
        /// </summary>
        public TrafficLineGroup GetCurrentGroup()
        {
            return currentGroupIndex < groups.Count ? groups[currentGroupIndex] : null;
        }

        /// <summary>
        /// Null when the current lane is the route's last.
        /// </summary>
        public TrafficLineGroup GetNextGroup()
        {
            return currentGroupIndex + 1 < groups.Count ? groups[currentGroupIndex + 1] : null;
        }
    }
}
