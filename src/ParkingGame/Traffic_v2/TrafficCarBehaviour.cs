using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// A traffic car as the crossings see it: its route, its turn at the next crossing, and whether
    /// it is on a crossing or waits at one. It counts among TrafficManager's active cars while it is
    /// active.
    /// </summary>
    public class TrafficCarBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The points of the route still ahead, the first the one the car drives to.
        /// </summary>
        public List<TrafficPointData> Route { get; set; } = new List<TrafficPointData>();

        public RouteWrapperTraffic_v2 RouteWrapper { get; } = new RouteWrapperTraffic_v2();

        public Direction CarTurnDirection { get; set; }

        public bool OnCrossroad { get; set; }

        public bool WaitingOnCrossroad { get; set; }

        /// <summary>
        /// The car that keeps this one from driving on, null when none does.
        /// </summary>
        public TrafficCarBehaviour WaitingFor { get; set; }

        public Vector3 CarPosition
        {
            get { return transform.position; }
        }

        void OnEnable()
        {
            if (TrafficManager.Instance != null)
            {
                TrafficManager.Instance.activeTrafficCars.Add(this);
            }
        }

        void OnDisable()
        {
            if (TrafficManager.Instance != null)
            {
                TrafficManager.Instance.activeTrafficCars.Remove(this);
            }
        }

        /// <summary>
        /// The crossing lets the car drive on: it waits for no car.
        /// </summary>
        public void NotifyIsGreenLight()
        {
            WaitingFor = null;
        }
    }
}
