/*
 * Checks the game configuration and the intro camera animation loaders against the shipped
 * resources and against a resource folder that does not exist. The config is read through the
 * GameConfigDataManager singleton. Its per-level lookups answer from a level's own entry where one
 * exists and otherwise from the game mode's entry. The missing-config test points Resources.Folder
 * at an empty temp path, then restores the folder and loads the config again so later tests read
 * the shipped data.
 */
using System.IO;
using ParkingGame.GameConfiguration;
using ParkingGame.IntroCameraAnimation;
using UnityEngine;
using Xunit;

public class GameConfigurationTests
{
    public GameConfigurationTests()
    {
        // xUnit builds a new instance for each test, so this reset runs before every test and
        // clears the host engine's assets and objects.
        Engine.Reset();
    }

    [Fact]
    public void ShippedConfigAnswersByLevelWithTheModeAsFallback()
    {
        GameConfig config = GameConfigDataManager.Instance.LoadGameConfig();

        // Parking is the only mode in the shipped order.
        Assert.Equal(new[] { GameMode.Parking }, config.GameModeOrder);
        // level06 has its own entry and gets Harbour; Level01 has none, so it gets the Parking
        // mode's City, the same name the mode config gives further down.
        Assert.True(config.TryGetSceneryName(GameMode.Parking, "level06", out string scenery));
        Assert.Equal("Harbour", scenery);
        Assert.True(config.TryGetSceneryName(GameMode.Parking, "Level01", out scenery));
        Assert.Equal("City", scenery);
        Assert.True(config.TryGetVehicleType(GameMode.Parking, "level06", out VehicleType vehicle));
        Assert.Equal(VehicleType.Car6, vehicle);
        Assert.True(config.TryGetVehicleType(GameMode.Parking, "Level01", out vehicle));
        Assert.Equal(VehicleType.Car0, vehicle);
        // Car0 is the default vehicle of Parking; Car3 is the default of no mode, so that lookup
        // fails.
        Assert.True(config.TryGetGameModeWithDefaultVehicle(VehicleType.Car0, out GameMode mode));
        Assert.Equal(GameMode.Parking, mode);
        Assert.False(config.TryGetGameModeWithDefaultVehicle(VehicleType.Car3, out mode));

        Assert.True(config.TryGetCustomParameter(GameMode.Parking, "Level01", SimpleConfigurationParameters.LevelUnlockInterval, out string interval));
        Assert.Equal("3", interval);
        // A level with its own entry answers alone.
        Assert.False(config.TryGetCustomParameter(GameMode.Parking, "level06", SimpleConfigurationParameters.LevelUnlockInterval, out interval));
        // Reward, unlike the interval, is found in level06's entry (150) and falls back to the
        // mode's 100 for Level01.
        Assert.True(config.TryGetCustomParameter(GameMode.Parking, "level06", MissionConfigurationParameters.Reward, out object reward));
        Assert.Equal(150, (int)reward);
        Assert.True(config.TryGetCustomParameter(GameMode.Parking, "Level01", MissionConfigurationParameters.Reward, out reward));
        Assert.Equal(100, (int)reward);
        // A mode value outside the enum has no entry, so even a level that exists gives nothing.
        Assert.False(config.TryGetSceneryName((GameMode)(-1), "Level01", out scenery));

        Assert.Equal("City", GameConfigDataManager.Instance.LoadGameModeConfig(GameMode.Parking).SceneryName);
        // An unknown mode gives null rather than throwing.
        Assert.Null(GameConfigDataManager.Instance.LoadGameModeConfig((GameMode)(-1)));
    }

    [Fact]
    public void MissingConfigGivesTheDefault()
    {
        // The shipped folder is kept so the finally block can put it back even when an assertion
        // fails.
        string shipped = Resources.Folder;
        Resources.Folder = Path.Combine(Path.GetTempPath(), "NoResources");
        try
        {
            GameConfig config = GameConfigDataManager.Instance.LoadGameConfig();

            // With nothing to read, the default config has an empty mode order but a time limit
            // multiplier of 3.
            Assert.Empty(config.GameModeOrder);
            Assert.Equal(3f, config.TimeSettings.TimeLimitMultiplier);
            Assert.False(config.TryGetVehicleType(GameMode.Parking, "Level01", out VehicleType vehicle));
            // A failed lookup sets the out value to (VehicleType)(-1), not to the enum's default.
            Assert.Equal((VehicleType)(-1), vehicle);
        }
        finally
        {
            Resources.Folder = shipped;
            // Reloading after the restore makes the singleton hold the shipped config again, so
            // the default does not reach later tests.
            GameConfigDataManager.Instance.LoadGameConfig();
        }
    }

    [Fact]
    public void IntroCameraAnimationIsLoadedByNameAndListed()
    {
        // Animations are found by name; the shipped set lists only CityFlyIn, and an unknown name
        // gives null.
        IntroCameraAnimData anim = IntroCameraAnimDataManager.Instance.LoadAnim("CityFlyIn");

        Assert.Equal("CityFlyIn", anim.name);
        Assert.True(anim.yawAnimEnable);
        Assert.Equal(-90f, anim.yawAngleStart);
        Assert.Equal(25f, anim.distanceStart);
        Assert.Equal(new Vector3(0f, 1f, 0f), anim.targetOffsetStart.Position);
        Assert.Equal(new[] { "CityFlyIn" }, IntroCameraAnimDataManager.Instance.GetAnimList());
        Assert.Null(IntroCameraAnimDataManager.Instance.LoadAnim("Missing"));
    }
}
