/*
 * Models the game configuration as a tree. GameConfig maps each game mode to a GameModeConfig,
 * which maps level names to ModeLevelConfig, and both share the CommonConfig fields. Lookups walk
 * down the tree, prefer a level's own value where the code offers a fallback, and report failure
 * as false with a null or -1 out value. A null dictionary at any step is treated like a missing
 * key.
 */
using System;
using System.Collections.Generic;

namespace ParkingGame.GameConfiguration
{
    public class GameConfig
    {
        /// <summary>
        /// ModeConfigs and CustomParameterNames stay null until assigned; the lookups below allow
        /// for a null ModeConfigs.
        /// </summary>
        public GameConfig()
        {
            GameModeOrder = new GameMode[0];
            TimeSettings = new TimeSettings();
        }
        
        public bool EndGameAtCrash { get; set; }
        
        public ScoringMode ScoringMode { get; set; }
        
        public TimeSettings TimeSettings { get; set; }
        
        public GameMode[] GameModeOrder { get; set; }
        
        public string[] CustomParameterNames { get; set; }
        
        public Dictionary<GameMode, GameModeConfig> ModeConfigs { get; set; }
        
        /// <summary>
        /// Finds the mode's config and lets it choose between the level's scenery and the mode
        /// default; an unknown mode gives null and false.
        /// </summary>
        public bool TryGetSceneryName(GameMode gameMode, string levelName, out string sceneryName)
        {
            GameModeConfig gameModeConfig;
            if ((ModeConfigs != null) && ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                return gameModeConfig.TryGetSceneryName(levelName, out sceneryName);
            }
            sceneryName = null;
            return false;
        }
        
        /// <summary>
        /// (VehicleType)(-1) is the failure value here and in GameModeConfig.TryGetVehicleType.
        /// </summary>
        public bool TryGetVehicleType(GameMode gameMode, string levelName, out VehicleType vehicleType)
        {
            GameModeConfig gameModeConfig;
            if ((ModeConfigs != null) && ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                return gameModeConfig.TryGetVehicleType(levelName, out vehicleType);
            }
            vehicleType = (VehicleType)(-1);
            return false;
        }
        
        /// <summary>
        /// Checks modes in the order Enum.GetValues returns them, ascending by unsigned value, and
        /// returns the first whose own VehicleType matches. Level overrides are not looked at, so
        /// if two modes default to the same vehicle, the lower enum value wins.
        /// </summary>
        public bool TryGetGameModeWithDefaultVehicle(VehicleType vehicleType, out GameMode gameMode)
        {
            if (ModeConfigs != null)
            {
                foreach (GameMode gameModeValue in Enum.GetValues(typeof(GameMode)))
                {
                    GameModeConfig gameModeConfig;
                    if (ModeConfigs.TryGetValue(gameModeValue, out gameModeConfig) && gameModeConfig.VehicleType == vehicleType)
                    {
                        gameMode = gameModeValue;
                        return true;
                    }
                }
            }
            
            gameMode = (GameMode)(-1);
            return false;
        }
        
        public bool TryGetCustomParameter(GameMode gameMode, string levelName, string customParameterName, out string customParameterValue)
        {
            GameModeConfig gameModeConfig;
            if ((ModeConfigs != null) && ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                return gameModeConfig.TryGetCustomParameter(levelName, customParameterName, out customParameterValue);
            }
            customParameterValue = null;
            return false;
        }

        /// <summary>
        /// The object overloads read the CustomViewParameters maps, not CustomParameters.
        /// </summary>
        public bool TryGetCustomParameter(GameMode gameMode, string levelName, string customParameterName, out object customParameterValue)
        {
            GameModeConfig gameModeConfig;
            if ((ModeConfigs != null) && ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                return gameModeConfig.TryGetCustomParameter(levelName, customParameterName, out customParameterValue);
            }
            customParameterValue = null;
            return false;
        }
        
        /// <summary>
        /// Looks only at the mode's own CustomViewParameters, with no level involved.
        /// </summary>
        public bool TryGetCustomParameter(GameMode gameMode, string customParameterName, out object customParameterValue)
        {
            GameModeConfig gameModeConfig;
            if ((ModeConfigs != null) && ModeConfigs.TryGetValue(gameMode, out gameModeConfig))
            {
                return gameModeConfig.TryGetCustomParameter(customParameterName, out customParameterValue);
            }
            customParameterValue = null;
            return false;
        }
    }

    /// <summary>
    /// Its inherited scenery, vehicle and parameter fields serve as defaults for its levels.
    /// </summary>
    public class GameModeConfig : CommonConfig
    {
        public GameModeConfig()
        {
        }
        
        public Dictionary<string, ModeLevelConfig> LevelsConfig { get; set; }
        
        /// <summary>
        /// A level's scenery counts only if the level exists and the name is non-empty; otherwise
        /// the mode's non-empty name is used. Example: level scenery "" with mode scenery "City"
        /// yields "City" and true.
        /// </summary>
        public bool TryGetSceneryName(string levelName, out string sceneryName)
        {
            ModeLevelConfig levelConfig;
            if ((LevelsConfig != null) &&
                LevelsConfig.TryGetValue(levelName, out levelConfig) && !String.IsNullOrEmpty(levelConfig.SceneryName))
            {
                sceneryName = levelConfig.SceneryName;
                return true;
            }
            if (!String.IsNullOrEmpty(SceneryName))
            {
                sceneryName = SceneryName;
                return true;
            }

            sceneryName = null;
            return false;
        }
        
        /// <summary>
        /// Enum.IsDefined decides whether a value is set, so an undefined value such as the
        /// constructor's -1 falls back from level to mode. If neither value is defined, the result
        /// is -1 and false.
        /// </summary>
        public bool TryGetVehicleType(string levelName, out VehicleType vehicleType)
        {
            ModeLevelConfig levelConfig;
            if ((LevelsConfig != null) &&
                LevelsConfig.TryGetValue(levelName, out levelConfig) && Enum.IsDefined(typeof(VehicleType), levelConfig.VehicleType))
            {
                vehicleType = levelConfig.VehicleType;
                return true;
            }
            if (Enum.IsDefined(typeof(VehicleType), VehicleType))
            {
                vehicleType = VehicleType;
                return true;
            }
            
            vehicleType = (VehicleType)(-1);
            return false;
        }
        
        /// <summary>
        /// Once the level entry exists, its answer is final: a name missing there returns false.
        /// The mode's CustomParameters are read only when the level itself is absent.
        /// </summary>
        public bool TryGetCustomParameter(string levelName, string customParameterName, out string customParameterValue)
        {
            ModeLevelConfig levelConfig;
            if ((LevelsConfig != null) && LevelsConfig.TryGetValue(levelName, out levelConfig))
            {
                return levelConfig.TryGetCustomParameter(customParameterName, out customParameterValue);
            }
            
            if(CustomParameters != null && CustomParameters.TryGetValue(customParameterName, out customParameterValue))
            {
                return true;   
            }

            customParameterValue = null;
            return false;
        }
        
        /// <summary>
        /// Same rule for object values; the level step goes through CommonConfig's
        /// CustomViewParameters lookup.
        /// </summary>
        public bool TryGetCustomParameter(string levelName, string customParameterName, out object customParameterValue)
        {
            ModeLevelConfig levelConfig;
            if ((LevelsConfig != null) && LevelsConfig.TryGetValue(levelName, out levelConfig))
            {
                return levelConfig.TryGetCustomParameter(customParameterName, out customParameterValue);
            }
            
            if(CustomViewParameters != null && CustomViewParameters.TryGetValue(customParameterName, out customParameterValue))
            {
                return true;   
            }

            customParameterValue = null;
            return false;
        }
    }

    public class ModeLevelConfig : CommonConfig
    {
        public ModeLevelConfig()
        {
        }
        
        public bool TryGetCustomParameter(string customParameterName, out string customParameterValue)
        {
            if(CustomParameters != null && CustomParameters.TryGetValue(customParameterName, out customParameterValue))
            {
                return true;   
            }

            customParameterValue = null;
            return false;
        }
    }

    /// <summary>
    /// The constructor's empty scenery name and -1 vehicle type are the unset values that
    /// IsNullOrEmpty and Enum.IsDefined reject in the lookups.
    /// </summary>
    public class CommonConfig
    {
        public CommonConfig()
        {
            SceneryName = string.Empty;
            VehicleType = (VehicleType)(-1);
        }
        
        public string SceneryName { get; set; }
        public VehicleType VehicleType { get; set; }
        public Dictionary<string, string> CustomParameters { get; set; }
        public Dictionary<string, object> CustomViewParameters { get; set; }
        
        public bool TryGetCustomParameter(string customParameterName, out object customParameterValue)
        {
            if (CustomViewParameters != null && CustomViewParameters.TryGetValue(customParameterName, out customParameterValue))
            {
                return true;
            }

            customParameterValue = null;
            return false;
        }
    }
}
