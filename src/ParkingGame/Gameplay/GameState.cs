namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Where the running level is: loading, played, ending with its animation, or ended.
    /// </summary>
    public enum GameState
    {
        WaitingForPlayer,
        Playing,
        EndGameAnimation,
        EndGameScreen,
        CheckingContinue
    }
}
