using UnityEngine;

namespace ParkingGame
{
    /// <summary>
    /// The driving input of the player's vehicle. With UseRemote the values set here by the game
    /// drive it instead of the player.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        public static PlayerInput Instance { get; private set; }

        public bool UseRemote { get; set; }

        /// <summary>
        /// From 0 (released) to 1 (full brakes).
        /// </summary>
        public float Brakes { get; set; }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// From 0 (released) to 1 (full throttle).
        /// </summary>
        public float Throttle { get; set; }
    }
}
