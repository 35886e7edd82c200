namespace ParkingGame.Cameras
{
    /// <summary>
    /// Where the outside camera looks at the car from: behind it, before it, or wherever the
    /// player dragged it (Free).
    /// </summary>
    public enum RelativeCameraPosition
    {
        Back,
        Front,
        Free
    }
}
