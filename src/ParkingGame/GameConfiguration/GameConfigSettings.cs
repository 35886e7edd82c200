/*
 * Serializable tool settings saved as GameConfigSettings.asset. They hold the selected mode,
 * fold-out flags for each configuration section, and per-mode and per-level visibility lists,
 * followed by static classes of custom parameter key names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameConfigSettings : ToolSettings
{
    public static readonly string settingsAsset = "GameConfigSettings.asset";

    public GameMode gameMode;

    public bool globalVisible = true;
    public bool modesVisible = true;
    public bool levelsVisible = true;
    public bool timeSettingsVisible = true;
    public bool scoringVisible = true;
    public bool miscVisible = true;
    
    public bool modesSettingsVisible = true;
    public bool customParamsVisible = true;


    /// <summary>
    /// Starts empty; ModeVisible.levels has no initializer and stays null until assigned.
    /// </summary>
    public List<ModeVisible> modeVisible = new List<ModeVisible>();
    public string lastSelectedConfigView = string.Empty;

    [Serializable]
    public class ModeVisible
    {
        public GameMode gameMode;
    
        public bool modeCustomVisible;
    
        public List<LevelVisible> levels;

    }

    [Serializable]
    public class LevelVisible
    {
        public string levelName;
    
        public bool levelGlobalVisible;
        
        public bool levelCustomVisible;
    }
}

namespace ParkingGame.GameConfiguration
{
    public static class SimpleConfigurationParameters
    {
        /// <summary>
        /// String keys for custom parameter lookups, kept as constants so each lookup uses the same
        /// text.
        /// </summary>
        public static readonly string LevelUnlockInterval = "levelUnlockInterval";
    }
    
    public static class MissionConfigurationParameters
    {
        public static readonly string Description = "description";
        public static readonly string Distance = "distance";
        public static readonly string Reward = "reward";
    }
    
}
