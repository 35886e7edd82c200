/*
 * Names the two outcomes a result can take: Success or Failed.
 */
namespace ParkingGame.Gameplay
{
    public enum GameResult
    {
        Success,
        Failed
    }
}
