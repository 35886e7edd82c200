/*
 * Serializable tool settings saved as LevelManagerSettings.asset. They hold the last selected
 * level, scene and intro camera animation, the intro camera start values, time values, the level's
 * mode, vehicle and difficulty, and switches for which panels are shown.
 */
using System;

[Serializable]
public class LevelManagerSettings : ToolSettings
{
    public static readonly string settingsAsset = "LevelManagerSettings.asset";

    public float timeLimit;
    public int lastSelectedLevel;
    public int lastSelectedIntroCameraAnim;
    public string lastSelectedIntroCameraAnimation;
    public bool enableIntroCameraAnim;
    public bool enableOverwriteCameraAnimData;
    public float yawAngleStart;
    public float distanceStart;
    public TransformValue targetOffsetStart;
    public float pitchAngleStart;

    public int lastSelectedScene;

    [UnityEngine.HideInInspector]
    public string lastLevelParametersSerialized = string.Empty;

    public bool showDifferentType;
    public string selectedLevelType;

    public string levelName;
    public GameMode gameMode;
    
    public VehicleType vehicleType;
    public GameDifficulty gameDifficulty;

    public LevelElementSwitches levelSwitches;
    public string lastSelectedLevelView = string.Empty;

    [Serializable]
    public class LevelElementSwitches
    {
        public bool showMisc;
        public bool modeConfig;
        /// <summary>
        /// Main, save, load and settings panels default to shown; misc and mode config default to
        /// hidden.
        /// </summary>
        public bool mainPanel = true;
        public bool showSave = true;
        public bool showLoad = true;
        public bool showSettings = true;
    }

    public float targetTime = 1000f;
}
