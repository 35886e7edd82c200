/*
 * Exercises the garage scene's parts by building their objects directly and driving frames,
 * touches and GUI clicks: showroom browsing, paint colours, vehicle choice, the buy or select
 * button, and the debug upgrade overlay. Reset clears the game scene through GameScene.Reset and
 * drops the garage config singleton, so the next Instance reads the config back from what was
 * saved. Press imitates a touch by calling the ObserverCollider's handlers. BuildShowroom and
 * AssertShown set up and check a showroom whose cars slide between a hidden side position and the
 * centre.
 */
using System;
using System.Linq;
using System.Reflection;
using Garage;
using IAP;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The garage scene's parts as the game joins them, and the upgrades a vehicle gets in game.
/// </summary>
public class GarageTests : IDisposable
{
    public GarageTests()
    {
        Reset();
    }

    public void Dispose()
    {
        Reset();
    }

    /// <summary>
    /// A fresh start, the garage config read again from the prefs.
    /// </summary>
    internal static void Reset()
    {
        GameScene.Reset();
        ReloadGarageConfig();
    }

    internal static void ReloadGarageConfig()
    {
        // Setting the private instance field to null makes the next Instance read the saved
        // config, which shows whether a change was written.
        typeof(GarageConfigDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// The host's touch on a Button: down then up on its collider.
    /// </summary>
    internal static void Press(Component button)
    {
        var observer = button.GetComponent<ObserverCollider>();
        // The host has no touch input, so the collider's down and up handlers are called directly
        // with empty touches, in that order.
        observer.OnTouchDown(new ObserverTouch());
        observer.OnTouchUp(new ObserverTouch());
    }

    public static T NewButton<T>(string name) where T : Component
    {
        // Each button carries ObserverCollider and Button as well as its command, so Press can
        // reach the command.
        return new GameObject(name, typeof(ObserverCollider), typeof(Button), typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// A showroom: the garage camera, the colour picker with white (the cars' own), red and blue, and the list of display
    /// cars of the given types, each hidden 10 units to its side, shown at the centre, with one wheel and its own camera anchor.
    /// </summary>
    private static GarageVehiclesList BuildShowroom(params VehicleType[] vehicleTypes)
    {
        new GameObject("GarageCamera");
        new GameObject("Garage", typeof(GarageManager)).GetComponent<GarageManager>().colorPicker = true;
        new GameObject("Colors", typeof(GarageColorsList)).GetComponent<GarageColorsList>().colors = new[] { Color.white, Color.red, Color.blue };
        var list = new GameObject("Vehicles");
        for (int i = 0; i < vehicleTypes.Length; i++)
        {
            var car = new GameObject(vehicleTypes[i].ToString());
            // Each car stays inactive until all its fields are set, so its start-up code sees the
            // full setup.
            car.SetActive(false);
            car.transform.SetParent(list.transform, false);
            var vehicle = car.AddComponent<GarageVehicle>();
            vehicle.vehicleType = vehicleTypes[i];
            // Hidden cars sit 10 units along x; AssertShown expects 0 for the shown car and 10 for
            // every other.
            vehicle.carHiddenX = 10f;
            vehicle.defaultColor = Color.white;
            vehicle.bodyworkGarage = new Material(Shader.Find("Standard"));
            vehicle.bodyworkGameplay = new Material(Shader.Find("Standard"));
            vehicle.wheels = new[] { new GameObject("Wheel").transform };
            vehicle.wheels[0].SetParent(car.transform, false);
            vehicle.cameraAnchor = new GameObject("Anchor" + i).transform;
            // The anchor's x equals the car's index, so the camera's position shows which car it
            // follows.
            vehicle.cameraAnchor.position = new Vector3(i, 2f, -5f);
            car.SetActive(true);
        }
        return list.AddComponent<GarageVehiclesList>();
    }

    private static void AssertShown(GarageVehiclesList list, VehicleType shown)
    {
        Assert.Equal(shown, list.CurrentGarageVehicle.vehicleType);
        foreach (GarageVehicle car in list.GetComponentsInChildren<GarageVehicle>())
        {
            bool isShown = car.vehicleType == shown;
            Assert.Equal(new Vector3(isShown ? 0f : 10f, 0f, 0f), car.transform.localPosition);
            // The shown car's wheel ends about 170 degrees round x after sliding in, while hidden
            // cars keep an unrotated wheel, to within half a degree.
            Assert.True(Quaternion.Angle(isShown ? Quaternion.Euler(170f, 0f, 0f) : Quaternion.identity, car.wheels[0].localRotation) < 0.5f);
        }
        Transform camera = GameObject.Find("GarageCamera").transform;
        Assert.Equal(list.CurrentGarageVehicle.cameraAnchor.position, camera.position);
    }

    [Fact]
    public void TheShowroomShowsTheSavedVehicleAndBrowsesBothWaysWrappingAround()
    {
        GarageConfigDataManager.Instance.Config.CurrentVehicleType = VehicleType.Car1;
        // The saved type is set and the config dropped, so the showroom reads Car1 back as a saved
        // value.
        ReloadGarageConfig();
        GarageVehiclesList list = BuildShowroom(VehicleType.Car0, VehicleType.Car1, VehicleType.Car2);
        // At 0.2 s the car is still sliding in; 2 s later it is at the centre.
        Engine.Run(0.2f);
        Assert.NotEqual(0f, list.CurrentGarageVehicle.transform.localPosition.x);
        Engine.Run(2f);
        AssertShown(list, VehicleType.Car1);

        list.ShowNext();
        Engine.Run(2f);
        AssertShown(list, VehicleType.Car2);
        Assert.True(list.IsSelectedLast());
        // Next from the last car wraps to the first, and previous from the first wraps to the
        // last.
        list.ShowNext();
        Engine.Run(2f);
        AssertShown(list, VehicleType.Car0);
        list.ShowPrevious();
        Engine.Run(2f);
        AssertShown(list, VehicleType.Car2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APaintColourPickedPaintsTheShownCarInTheGarageOnly()
    {
        GarageVehiclesList list = BuildShowroom(VehicleType.Car4, VehicleType.Car5);
        Engine.Run(2f);
        AssertShown(list, VehicleType.Car4);
        GarageVehicle car = list.CurrentGarageVehicle;

        // Index 2 is blue. It paints only the garage material, is saved as Car4's colour ID, and
        // leaves Car5 at 0; index 0 brings back white.
        GarageColorsList.Instance.SelectColor(2);
        Assert.Equal(Color.blue, car.bodyworkGarage.color);
        Assert.Equal(Color.white, car.bodyworkGameplay.color);
        Assert.Equal(2, GarageConfigDataManager.Instance.Config.GetSerializableParameters(VehicleType.Car4).currentColorID);
        Assert.Equal(0, list.GetGarageVehicleOfVehicleType(VehicleType.Car5).CurrentColorID);
        GarageColorsList.Instance.SelectColor(0);
        Assert.Equal(Color.white, car.bodyworkGarage.color);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ChoosingAVehicleSavesItAndTheNameLabelFollows()
    {
        GameSettings.Instance.levelSettings.VehicleType = VehicleType.Car0;
        var label = new GameObject("Name", typeof(Label), typeof(SetGarageVehicleName)).GetComponent<Label>();
        var choose = NewButton<SetGarageVehicleType>("ForkLift");
        choose.vehicleType = VehicleType.Car3;
        VehicleType? changed = null;
        GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += x => changed = x;
        // One frame lets the label show the name of the type that is current before the press.
        Engine.Frame();
        Assert.Equal("CEMENT MIXER", label.Text);

        Press(choose);

        Assert.Equal(VehicleType.Car3, changed);
        Assert.Equal("FORK LIFT", label.Text);
        // Reading the config back from storage shows that the choice was saved, not only held in
        // memory.
        ReloadGarageConfig();
        Assert.Equal(VehicleType.Car3, GarageConfigDataManager.Instance.Config.CurrentVehicleType);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSelectionButtonOffersBuyUntilTheVehicleIsBoughtAndPicksTheModeItIsDefaultIn()
    {
        var state = new GameObject("SelectionButton").AddComponent<GarageVehicleSelectionButton>();
        state.buyButtonGameObject = new GameObject("Buy");
        state.selectButtonGameObject = new GameObject("Select");
        state.openCurrencyCommonMenu = NewButton<OpenCurrencyCommonMenu>("OpenCurrency");
        state.displayIAPCurrencyCost = new GameObject("Cost").AddComponent<DisplayIAPCurrencyCost>();
        state.setGameModeCommand = NewButton<SetGameModeAndTryStartGameCommand>("Play");
        // An invalid mode shows whether the button writes one; for Car0 it writes Parking, the
        // mode Car0 is the default in.
        state.setGameModeCommand.gameMode = (GameMode)(-1);
        GarageConfigDataManager.Instance.Config.CurrentVehicleType = VehicleType.Car0;
        Engine.Frame();
        Assert.True(state.selectButtonGameObject.activeSelf);
        Assert.False(state.buyButtonGameObject.activeSelf);
        Assert.Equal(GameMode.Parking, state.setGameModeCommand.gameMode);

        state.setGameModeCommand.gameMode = (GameMode)(-1);
        // Car3 is not owned, so with no frame run, buy shows, the currency menu and cost point at
        // Car3's item, and the mode is left unwritten.
        GarageConfigDataManager.Instance.Config.CurrentVehicleType = VehicleType.Car3;
        Assert.True(state.buyButtonGameObject.activeSelf);
        Assert.False(state.selectButtonGameObject.activeSelf);
        Assert.Equal(VehicleType.Car3, state.openCurrencyCommonMenu.vehicleType);
        Assert.Equal(IAPItemID.iap_vehicle_Car3, state.displayIAPCurrencyCost.ItemID);
        Assert.Equal((GameMode)(-1), state.setGameModeCommand.gameMode);

        // Delivering the unlock-all purchase makes Car3 owned, and the button turns to select at
        // once.
        Billing.DeliverPurchase(IAPItemID.iap_unlock_all.ToString());
        Assert.True(state.selectButtonGameObject.activeSelf);
        Assert.False(state.buyButtonGameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDebugOverlayUpgradesAndDowngradesWithinTheLevelsSavesAndRestartsWithTheSetupApplied()
    {
        GameManager game = GameScene.Start();
        // A Car0 with drivetrains on the body and on a child trailer is registered under the same
        // path that Start registered.
        var car = new GameObject("Car0");
        car.SetActive(false);
        car.AddComponent<BoxCollider>();
        foreach (Type component in new[] { typeof(LevelElement), typeof(Vehicle), typeof(CarDynamics), typeof(Drivetrain) })
        {
            car.AddComponent(component);
        }
        new GameObject("Trailer", typeof(CarDynamics), typeof(Drivetrain)).transform.SetParent(car.transform, false);
        Engine.RegisterAsset(LevelDataManager.elementsResourcePath + "Vehicles/Car0/Normal/Car", car);
        // The trailer's level 1 upgrade setup sets only maxPower, to 50.5.
        Engine.RegisterAsset("UnityCarSettingsUpgrades/Car0/upgradeLevel01_Trailer",
            new TextAsset("<Setup><Drivetrain maxPower=\"50.5\" /></Setup>") { name = "upgradeLevel01_Trailer" });
        new GameObject("Overlay", typeof(GarageUpgradesTest));
        int restarts = 0;
        game.GameRestart += () => restarts++;
        Func<Drivetrain[]> drivetrains = () => game.Vehicle.GetComponentsInChildren<Drivetrain>();
        // Screen points of the overlay's plus and minus buttons, at 75% and 65% of the width and
        // 15% of the height.
        var plus = new Vector2(Screen.width * 0.75f, Screen.height * 0.15f);
        var minus = new Vector2(Screen.width * 0.65f, Screen.height * 0.15f);

        // Plus raises Car0 to upgrade level 1, saves it and restarts once, giving the body
        // drivetrain 180 power and 260 torque and the trailer 50.5.
        Engine.ClickGUI(plus);
        Engine.Frame();
        Assert.Equal(1, restarts);
        Assert.Equal(new[] { 180f, 50.5f }, drivetrains().Select(x => x.maxPower));
        Assert.Equal(260f, drivetrains()[0].maxTorque);
        ReloadGarageConfig();
        Assert.Equal(1, GarageConfigDataManager.Instance.Config.GetSerializableParameters(VehicleType.Car0).upgradeLevel);
        Assert.Equal(1, GarageConfigDataManager.Instance.Config.GetSerializableParameters(VehicleType.Car0).maxUpgradeLevel);

        // A second plus, past the maximum level of 1, does nothing; minus drops to level 0 and
        // restarts; a minus at level 0 does nothing.
        Engine.ClickGUI(plus);
        Engine.Frame();
        Assert.Equal(1, restarts);
        Engine.ClickGUI(minus);
        Engine.Frame();
        Assert.Equal(2, restarts);
        // At level 0 both drivetrains have maxPower 0.
        Assert.Equal(new[] { 0f, 0f }, drivetrains().Select(x => x.maxPower));
        Engine.ClickGUI(minus);
        Engine.Frame();
        Assert.Equal(2, restarts);
        Assert.Equal(0, GarageConfigDataManager.Instance.Config.GetSerializableParameters(VehicleType.Car0).upgradeLevel);

        // The upgrade still works through GarageUpgrades, but while the end game animation plays
        // the overlay's minus no longer restarts.
        Assert.True(GarageUpgrades.UpgradeVehicle(VehicleType.Car0));
        game.PlayEndGameAnimation(GameResult.Failed);
        Engine.ClickGUI(minus);
        Engine.Frame();
        Assert.Equal(2, restarts);
        Assert.Empty(Engine.Exceptions);
    }
}
