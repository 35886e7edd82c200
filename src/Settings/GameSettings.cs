namespace Settings
{
    /// <summary>
    /// The player's choices that outlive a scene: which level to play and how.
    /// </summary>
    public class GameSettings
    {
        private static GameSettings instance;

        public readonly GameLevelSettings levelSettings = new GameLevelSettings();

        public static GameSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameSettings();
                }
                return instance;
            }
        }
    }
}
