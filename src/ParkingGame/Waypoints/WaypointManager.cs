using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Waypoints
{
    /// <summary>
    /// Has the level's waypoints visited in the order the level placed them.
    /// </summary>
    public class WaypointManager : MonoBehaviour
    {
        public static WaypointManager Instance { get; private set; }

        /// <summary>
        /// The waypoint reached, and whether it was the next one in order (only that one counts as
        /// visited).
        /// </summary>
        public event Action<Waypoint, bool> WaypointVisited = delegate { };

        public bool VisitedAll
        {
            get { return Waypoints.All(x => x.Visited); }
        }

        private IEnumerable<Waypoint> Waypoints
        {
            get { return LevelElementManager.Instance.Elements.OfType<Waypoint>(); }
        }

        void Awake()
        {
            Instance = this;
        }

        public void Visit(Waypoint waypoint)
        {
            if (waypoint.Visited)
            {
                return;
            }
            waypoint.Visited = waypoint == Waypoints.First(x => !x.Visited);
            if (waypoint.Visited && waypoint.GetComponentInChildren<WaypointColorChange>() != null)
            {
                waypoint.GetComponentInChildren<WaypointColorChange>().ChangeMaterial();
            }
            WaypointVisited(waypoint, waypoint.Visited);
        }

        public int Count
        {
            get { return Waypoints.Count(); }
        }

        /// <summary>
        /// The index of the next waypoint to visit: the number visited so far, since they are visited in order.
        /// </summary>
        public int ActiveWaypointIndex
        {
            get { return Waypoints.Count(x => x.Visited); }
        }
    }
}
