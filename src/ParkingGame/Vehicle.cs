using UnityEngine;

namespace ParkingGame
{
    /// <summary>
    /// Marks the player's vehicle: the component on the car that the level places and
    /// GameManager.Vehicle returns.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
    }
}
