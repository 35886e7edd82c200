using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Waypoints
{
    /// <summary>
    /// A point of the level's route: the vehicle driving through it reports it to the
    /// WaypointManager.
    /// </summary>
    public class Waypoint : LevelElement
    {
        public bool Visited { get; set; }

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
            {
                WaypointManager.Instance.Visit(this);
            }
        }
    }
}
