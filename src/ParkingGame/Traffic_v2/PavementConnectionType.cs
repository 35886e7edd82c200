namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// How a crossing's pavements join; the code names no kind of joining.
    /// </summary>
    public enum PavementConnectionType
    {
    }
}
