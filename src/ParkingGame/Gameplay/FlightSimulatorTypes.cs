namespace ParkingGame.Gameplay
{
    /// <summary>
    /// The steering models of the flight controls.
    /// </summary>
    public enum FlightSimulatorTypes
    {
        casual1,
        casual2,
        pro
    }

    public delegate void SwitchGameSteeringFlightAction(FlightSimulatorTypes type);
}
