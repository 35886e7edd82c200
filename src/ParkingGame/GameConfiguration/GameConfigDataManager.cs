/*
 * Loads the game configuration from binary resources at GameConfig/GameConfig through a lazily
 * created singleton, and uses an empty GameConfig when the load yields null. It also keeps the
 * config of the mode last requested.
 */
namespace ParkingGame.GameConfiguration
{
    public class GameConfigDataManager : DataManagement.BinaryResourcesDataManager
    {
        private static GameConfigDataManager instance;
        private readonly string pathBase = "GameConfig/GameConfig";

        public GameConfig Config { get; private set; }

        public GameModeConfig ModeConfig { get; private set; }

        public static GameConfigDataManager Instance
        {
            get
            {
                // Creation and loading happen together, so the instance's Config is set by the
                // time Instance returns.
                if (instance == null)
                {
                    instance = new GameConfigDataManager();
                    instance.LoadGameConfig();
                }
                return instance;
            }
        }

        public GameModeConfig LoadGameModeConfig(GameMode gameMode)
        {
            // Loads on demand for an instance created directly rather than through Instance.
            if (Config == null)
            {
                LoadGameConfig();
            }
            GameModeConfig gameModeConfig;
            // When the mode is absent, ModeConfig becomes null rather than keep another mode's
            // config.
            if ((Config.ModeConfigs != null) && Config.ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                ModeConfig = gameModeConfig;
            }
            else
            {
                ModeConfig = null;
            }
            return ModeConfig;
        }

        public GameConfig LoadGameConfig()
        {
            Config = LoadData<GameConfig>(pathBase);
            if (Config == null)
            {
                Config = new GameConfig();
            }
            return Config;
        }
    }
}
