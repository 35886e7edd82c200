namespace ParkingGame
{
    /// <summary>
    /// The items the shop counts for the player.
    /// </summary>
    public enum GameItemID
    {
    }
}
