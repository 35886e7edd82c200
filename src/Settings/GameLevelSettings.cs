namespace Settings
{
    /// <summary>
    /// The level selected to play: its name and mode, and the vehicle and difficulty it is played
    /// with.
    /// </summary>
    public class GameLevelSettings
    {
        public string LevelName { get; set; }

        public GameMode GameMode { get; set; }

        public VehicleType VehicleType { get; set; }

        public GameDifficulty GameDifficulty { get; set; }
    }
}
