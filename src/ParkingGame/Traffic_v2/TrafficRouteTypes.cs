using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// A point of the traffic network.
    /// </summary>
    public class TrafficPoint : MonoBehaviour
    {
    }

    /// <summary>
    /// A point of a traffic car's route, in the lane (TrafficManager.trafficGroups) of its groupId.
    /// </summary>
    [System.Serializable]
    public class TrafficPointData
    {
        public int groupId;
    }

    /// <summary>
    /// A route that traffic cars start on.
    /// </summary>
    public class TrafficRoute : MonoBehaviour
    {
    }

    /// <summary>
    /// A place where traffic cars start.
    /// </summary>
    public class SpawnPoint : MonoBehaviour
    {
    }
}
