using System;
using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// The flight controls of a scene with a flying vehicle: the steering model in use, and the input
    /// inversion, which it hands on to its listeners. Instance is null where there are no flight controls.
    /// </summary>
    public class FlightManager : MonoBehaviour
    {
        public static FlightManager Instance { get; private set; }

        public FlightSimulatorTypes flightSimulatorType;

        /// <summary>
        /// Raised with each inversion mode that is set.
        /// </summary>
        public event Action<bool> InvertInput = delegate { };

        void Awake()
        {
            Instance = this;
        }

        public void SetInvertInputMode(bool invert)
        {
            InvertInput(invert);
        }
    }
}
