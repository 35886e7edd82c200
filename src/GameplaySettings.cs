/*
 * Serializable tool settings saved as GameplaySettings.asset, holding level, scenery, mode,
 * difficulty and vehicle type.
 */
using System;

[Serializable]
public class GameplaySettings : ToolSettings
{
    public static readonly string settingsAsset = "GameplaySettings.asset";

    public string levelName;
    public string sceneryName;

    public GameMode gameMode;
    public GameDifficulty gameDifficulty;
    public VehicleType vehicleType;
}
