namespace Settings
{
    /// <summary>
    /// The level selected to play: its name and mode, and the vehicle and difficulty it is played
    /// with.
    /// </summary>
    public class GameLevelSettings
    {
        public string LevelName { get; set; }

        public GameMode GameMode
        {
            get { return gameMode; }
            set
            {
                gameMode = value;
                GameModeChanged(value);
            }
        }

        public VehicleType VehicleType { get; set; }

        public GameDifficulty GameDifficulty { get; set; }

        private GameMode gameMode;

        /// <summary>
        /// Raised each time a mode is chosen, also when it is the mode already set.
        /// </summary>
        public event System.Action<GameMode> GameModeChanged = delegate { };
    }
}
