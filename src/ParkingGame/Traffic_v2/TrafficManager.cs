using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// The traffic of the scene: its lanes, its active cars and the light timing that every
    /// crossing follows.
    /// </summary>
    public class TrafficManager : MonoBehaviour
    {
        public static TrafficManager Instance { get; private set; }

        /// <summary>
        /// The lanes, indexed by the groupId of the route points in them.
        /// </summary>
        public List<TrafficLineGroup> trafficGroups = new List<TrafficLineGroup>();

        public float greenLightTime = 12f;

        public float yellowLightTime = 3f;

        /// <summary>
        /// The rest of the cycle, when the axis served next shows red and yellow.
        /// </summary>
        public float yellowAndRedLightTime = 5f;

        public bool allowsGoRightOnRed;

        [HideInInspector]
        public List<TrafficCarBehaviour> activeTrafficCars = new List<TrafficCarBehaviour>();

        public float TotalLightsTimeCycle
        {
            get { return greenLightTime + yellowLightTime + yellowAndRedLightTime; }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
