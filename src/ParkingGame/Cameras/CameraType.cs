namespace ParkingGame.Cameras
{
    /// <summary>
    /// The player's camera: the chase camera behind or before the car, the orbit camera the player
    /// may drag round the car, the view from the driver's cabin.
    /// </summary>
    public enum CameraType
    {
        In,
        Orbit,
        Cabin
    }
}
