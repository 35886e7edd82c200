using UnityEngine;

namespace ParkingGame
{
    /// <summary>
    /// Marks the player's vehicle: the component on the car that the level places and
    /// GameManager.Vehicle returns.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
        /// <summary>
        /// The vehicle's speed, from its rigidbody.
        /// </summary>
        public float Velocity
        {
            get { return GetComponent<Rigidbody>().velocity.magnitude; }
        }

        /// <summary>
        /// The speed along the vehicle's heading: positive forward, negative in reverse.
        /// </summary>
        public float DrivingDirection
        {
            get { return Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward); }
        }
    }
}
