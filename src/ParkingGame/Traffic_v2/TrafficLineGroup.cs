using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// One lane of traffic: the side of the crossing it comes in at, and its lane order there.
    /// </summary>
    public class TrafficLineGroup : MonoBehaviour
    {
        /// <summary>
        /// Lane order on its side, from 0.
        /// </summary>
        public int groupType;

        public CrossroadSide incomingSide;
    }
}
