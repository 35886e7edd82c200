/*
 * Drives the camera scripts through a test scene. Covered are triggers that switch to the action
 * camera, lower the pitch or change the camera mode, plus MouseLook, the hide-GUI button, elements
 * shown per camera type, the chase camera's front/back choice, the view toggle and the cabin
 * steering wheel. Level-based tests save placed elements into a copy of level01 and reload it, so
 * the asserts check the loaded copies. GameScene is reset before and after each test, and the
 * trigger class's static counters are cleared so one test's zone entries do not leak into the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.IntroCameraAnimation;
using ParkingGame.Levels;
using ParkingGame.Settings;
using Settings;
using UnityEngine;
using Xunit;
using CameraType = ParkingGame.Cameras.CameraType;

public class CameraTests : IDisposable
{
    public CameraTests()
    {
        GameScene.Reset();
        // activeTriggersCount and cameraModeDefault are private statics that outlive a test.
        // Before any zone is entered, the count goes back to zero and the default to -1 cast to
        // the mode enum.
        typeof(VehicleCameraModeTrigger).GetField("activeTriggersCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        typeof(VehicleCameraModeTrigger).GetField("cameraModeDefault", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, (CarCameras.CameraMode)(-1));
    }

    public void Dispose()
    {
        PluginManager.Parameters.Clear();
        // Single tests set reachability and plugin parameters, so both go back to offline and
        // empty here.
        Application.internetReachability = NetworkReachability.NotReachable;
        StatsTracking.Stop();
        GameScene.Reset();
    }

    /// <summary>
    /// The scene's car camera rig, 25 degrees above the car, and the camera settings that hold it.
    /// </summary>
    static CameraSettingsManager CameraSettings()
    {
        var rig = new GameObject("CarCameras", typeof(Camera)).AddComponent<CarCameras>();
        // Later asserts switch this camera on and off through settings.CarCamera.camera, so the
        // field points at the Camera made with the rig.
        rig.camera = rig.GetComponent<Camera>();
        rig.pitchAngle = 25f;
        var settings = new GameObject("CameraSettings").AddComponent<CameraSettingsManager>();
        settings.carCamera = rig;
        return settings;
    }

    /// <summary>
    /// Stores the placed elements into a copy of level01 through their own saving, as the level editor does, and plays that
    /// level, its settings changed as given.
    /// </summary>
    static void PlayLevelWith(GameManager game, Action<LevelSettings> settings, params LevelElement[] placed)
    {
        LevelData level = LevelDataManager.Instance.GetLevelData("level01", GameMode.Parking);
        settings?.Invoke(level.Settings);
        // Each element path replaces level01's whole list for that path with the placed elements'
        // own saved data. Paths that are not placed keep their level01 contents.
        foreach (var group in placed.GroupBy(x => x.elementPath))
        {
            level.Elements[group.Key] = group.Select(x => x.ElementSerializable).ToList();
        }
        foreach (LevelElement element in placed)
        {
            // The placed originals are destroyed so that after loading only the level's copies
            // exist, which is what the Single lookups later expect.
            UnityEngine.Object.DestroyImmediate(element.gameObject);
        }
        // The serialized level goes in as a text asset under the name LevelName is set to next, so
        // LoadLevel reads this level instead of level01.
        Engine.RegisterAsset("Levels/Parking/cameras", new TextAsset(Encoding.UTF8.GetString(Serializer.Serialize(level))));
        GameSettings.Instance.levelSettings.LevelName = "cameras";
        game.LoadLevel();
        Engine.Frame();
    }

    static T Place<T>(GameObject prefab, string elementPath) where T : LevelElement
    {
        var element = UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
        // elementPath is the key PlayLevelWith groups the element under in the level.
        element.elementPath = elementPath;
        return element;
    }

    static Rigidbody Drive(Vehicle vehicle, Vector3 velocity)
    {
        // Reuses the vehicle's Rigidbody if it has one, so a velocity can also be set on a vehicle
        // built without one.
        Rigidbody body = vehicle.GetComponent<Rigidbody>() ?? vehicle.gameObject.AddComponent<Rigidbody>();
        body.velocity = velocity;
        return body;
    }

    static void Press(Component button)
    {
        // A press is a touch down followed by a touch up on the button's ObserverCollider.
        button.GetComponent<ObserverCollider>().OnTouchDown(new ObserverTouch());
        button.GetComponent<ObserverCollider>().OnTouchUp(new ObserverTouch());
    }

    [Fact]
    public void AFastVehicleInTheInTriggerSwitchesToTheActionCameraAtASavedPositionAndTheOutTriggerSwitchesBack()
    {
        CameraSettingsManager settings = CameraSettings();
        var action = new GameObject("ActionCamera").AddComponent<ActionCameraController>();
        action.cam = new GameObject("ActionCam").AddComponent<Camera>();
        action.cam.enabled = false;
        GameManager game = GameScene.Start();

        // The prefab's own two markers, and the positions they gave when it was last placed in the editor.
        var inPrefab = new GameObject("Trials_ActionCamInTrigger", typeof(BoxCollider));
        // The template is kept inactive while its markers are built.
        inPrefab.SetActive(false);
        inPrefab.AddComponent<ActionCameraTriggerController>().camPositions = new[] { new Vector3(1f, 2f, 3f), new Vector3(4f, 5f, 6f) };
        foreach (Vector3 position in inPrefab.GetComponent<ActionCameraTriggerController>().camPositions)
        {
            new GameObject("Camera Position").transform.SetParent(inPrefab.transform, false);
            inPrefab.transform.GetChild(inPrefab.transform.childCount - 1).localPosition = position;
        }
        Engine.RegisterAsset(LevelDataManager.elementsResourcePath + "Trials/Trials_ActionCamInTrigger", inPrefab);
        GameObject outPrefab = GameScene.RegisterPrefab("Trials/Trials_ActionCamOutTrigger", 0, typeof(ActionCameraTriggerController));

        var inTrigger = Place<ActionCameraTriggerController>(inPrefab, "Trials/Trials_ActionCamInTrigger");
        inTrigger.transform.position = new Vector3(0f, 0f, 50f);
        var extra = new GameObject("Camera Position");
        extra.transform.SetParent(inTrigger.transform, false);
        // A third marker at local (7, 8, 9) exists only on the placed copy, which checks that
        // saving picks up the markers the element has, not just the prefab's.
        extra.transform.localPosition = new Vector3(7f, 8f, 9f);
        PlayLevelWith(game, null, inTrigger, Place<ActionCameraTriggerController>(outPrefab, "Trials/Trials_ActionCamOutTrigger"));
        Engine.Frame();

        // Local marker positions plus the trigger's position (0, 0, 50): (1, 2, 3) becomes (1, 2,
        // 53), and likewise for the other two, the extra marker included.
        var saved = new[] { new Vector3(1f, 2f, 53f), new Vector3(4f, 5f, 56f), new Vector3(7f, 8f, 59f) };
        inTrigger = GameScene.Elements<ActionCameraTriggerController>().Single(x => x.name == "Trials_ActionCamInTrigger");
        // Skip(1) drops the trigger's own transform, which GetComponentsInChildren lists first.
        Assert.Equal(saved, inTrigger.GetComponentsInChildren<Transform>().Skip(1).Select(x => x.position));
        // Each marker's DrawBounds box is expected to be one unit on each side.
        Assert.All(inTrigger.GetComponentsInChildren<DrawBounds>(), x => Assert.Equal(Vector3.one, x.bounds.size));
        var outTrigger = GameScene.Elements<ActionCameraTriggerController>().Single(x => x.name == "Trials_ActionCamOutTrigger");

        // At a speed of 5 along z, entering the in trigger leaves the action camera off; at 20 it
        // switches on.
        Drive(game.Vehicle, new Vector3(0f, 0f, 5f));
        GameScene.Enter(inTrigger);
        Assert.False(action.cam.enabled);
        // Leaving the trigger first lets the vehicle enter it again at the higher speed.
        inTrigger.SendMessage("OnTriggerExit", game.Vehicle.GetComponent<Collider>());

        Drive(game.Vehicle, new Vector3(0f, 0f, 20f));
        GameScene.Enter(inTrigger);
        Assert.True(action.cam.enabled);
        Assert.False(settings.CarCamera.camera.enabled);
        // The action camera is placed at one of the saved marker positions.
        Assert.Contains(action.cam.transform.position, saved);

        GameScene.Enter(outTrigger);
        // After the out trigger, the action camera is still on at 0.5 s and off by 1.5 s, so the
        // switch back comes within that span. The car camera is enabled again once it does.
        Engine.Run(0.5f);
        Assert.True(action.cam.enabled);
        Engine.Run(1f);
        Assert.False(action.cam.enabled);
        Assert.True(settings.CarCamera.camera.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALowCameraZoneLowersThePitchUntilLeftAndRestartOrALostRoundPutsTheCameraBackAtOnce()
    {
        CameraSettingsManager settings = CameraSettings();
        new GameObject("LowCameraTriggerManager").AddComponent<LowCameraTriggerManager>();
        GameManager game = GameScene.Start();
        GameObject prefab = GameScene.RegisterPrefab("Triggers/LowCamera", 0, typeof(LowCameraTrigger));
        var placed = Place<LowCameraTrigger>(prefab, "Triggers/LowCamera");
        // The zone's lowPitchAngle of 15 is set before saving, so the loaded copy carries it.
        placed.lowPitchAngle = 15;
        PlayLevelWith(game, null, placed);
        // A function rather than a stored reference, so each use finds the zone currently in the
        // scene, also after the restart below.
        Func<LowCameraTrigger> zone = () => GameScene.Elements<LowCameraTrigger>().Single();
        CarCameras cam = settings.CarCamera;
        cam.yawAngle = 10f;

        GameScene.Enter(zone());
        Engine.Run(5f);
        // Inside the zone the pitch eases from 25 toward 15 and the yaw from 10 toward 0, within
        // half a degree and a tenth of a degree after five seconds.
        Assert.InRange(cam.pitchAngle, 15f, 15.5f);
        Assert.InRange(cam.yawAngle, 0f, 0.1f);

        zone().SendMessage("OnTriggerExit", game.Vehicle.GetComponent<Collider>());
        Engine.Run(5f);
        // After leaving, the pitch eases back to the rig's 25 degrees.
        Assert.InRange(cam.pitchAngle, 25f, 25.1f);

        GameScene.Enter(zone());
        Engine.Run(1f);
        // One second in, the pitch is only partway down. A restart then puts it back at exactly 25
        // on the next frame, not by easing.
        Assert.True(cam.pitchAngle < 22f);
        game.RestartLevel();
        Engine.Frame();
        Assert.Equal(25f, cam.pitchAngle);

        GameScene.Enter(zone());
        Engine.Run(1f);
        // A crash with a 0.5 s delay also snaps the pitch back to exactly 25 once 0.6 s have
        // passed.
        game.StartCrashHandlingProcess(CrashHandling.CrashContext.EndAreaCrash, 0.5f);
        Engine.Run(0.6f);
        Assert.Equal(25f, cam.pitchAngle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CameraModeZonesSetTheirModeAndTheLastOneLeftOrARestartRestoresTheDefault()
    {
        CameraSettingsManager settings = CameraSettings();
        settings.CarCamera.cameraMode = CarCameras.CameraMode.WorldRelative;
        GameManager game = GameScene.Start();
        // Two zones made directly in the scene rather than through a level.
        var zones = new[] { new GameObject("ZoneA"), new GameObject("ZoneB") }.Select(x => x.AddComponent<VehicleCameraModeTrigger>()).ToArray();
        Collider car = game.Vehicle.GetComponent<Collider>();

        GameScene.Enter(zones[0]);
        // Entering a zone switches to TargetRelative from the rig's WorldRelative.
        Assert.Equal(CarCameras.CameraMode.TargetRelative, settings.CarCamera.cameraMode);
        GameScene.Enter(zones[1]);
        zones[0].SendMessage("OnTriggerExit", car);
        // Zone B is entered before zone A is left, so one zone is still counted and the mode
        // stays.
        Assert.Equal(CarCameras.CameraMode.TargetRelative, settings.CarCamera.cameraMode);
        zones[1].SendMessage("OnTriggerExit", car);
        // Leaving the last zone restores the mode that was current before the first entry.
        Assert.Equal(CarCameras.CameraMode.WorldRelative, settings.CarCamera.cameraMode);

        // A collider other than the vehicle's entering the zone changes nothing.
        GameScene.Enter(zones[0], new GameObject("Cone", typeof(BoxCollider)).GetComponent<Collider>());
        Assert.Equal(CarCameras.CameraMode.WorldRelative, settings.CarCamera.cameraMode);
        GameScene.Enter(zones[0]);
        game.RestartLevel();
        // A restart restores the default at once, even though the vehicle was counted inside zone
        // A.
        Assert.Equal(CarCameras.CameraMode.WorldRelative, settings.CarCamera.cameraMode);

        // The vehicle leaving after the restart counted it out is not counted out again.
        zones[0].SendMessage("OnTriggerExit", car);
        GameScene.Enter(zones[1], car);
        zones[1].SendMessage("OnTriggerExit", car);
        Assert.Equal(CarCameras.CameraMode.WorldRelative, settings.CarCamera.cameraMode);
    }

    [Fact]
    public void MouseLookTurnsItsObjectByTheDpadAndKeepsThePitchWithinItsLimits()
    {
        var look = new GameObject("Look", typeof(DynamicDpad), typeof(Rigidbody)).AddComponent<MouseLook>();
        // The Dpad's axes drive the look: x turns about y, and y tilts about x.
        look.GetComponent<DynamicDpad>().Axes = new Vector2(1f, 0.5f);

        Engine.Frame();
        Assert.True(look.GetComponent<Rigidbody>().freezeRotation);
        // One frame turns 15 degrees per unit of axis. Yaw is 1 × 15 = 15, and pitch is 0.5 × 15 =
        // 7.5 upward, read as 360 - 7.5 in local Euler angles.
        Assert.Equal(15f, look.transform.localEulerAngles.y, 3);
        Assert.Equal(360f - 7.5f, look.transform.localEulerAngles.x, 3);

        for (int i = 0; i < 9; i++)
        {
            Engine.Frame();
        }
        // Nine more frames reach yaw 10 × 15 = 150. The pitch stops at 300, that is -60, instead
        // of -75, which marks its limit.
        Assert.Equal(150f, look.transform.localEulerAngles.y, 3);
        Assert.Equal(300f, look.transform.localEulerAngles.x, 3);

        look.axes = MouseLook.RotationAxes.MouseY;
        look.GetComponent<DynamicDpad>().Axes = new Vector2(1f, -1f);
        Engine.Frame();
        Assert.Equal(150f, look.transform.localEulerAngles.y, 3);
        // With only MouseY the yaw stays at 150, and a y axis of -1 moves the pitch from -60 back
        // to -45.
        Assert.Equal(360f - 45f, look.transform.localEulerAngles.x, 3);
    }

    [Fact]
    public void TheHideGuiButtonTurnsTheGuiCameraOffUntilThePauseMenuOpensAndShowsOnlyWhereTheRemoteFlagAndNetworkAllow()
    {
        new GameObject("Init", typeof(MenuManager)).AddComponent<ApplicationInitialization>();
        Engine.Frame();
        var gui = new GameObject("Gui", typeof(Camera)).AddComponent<DragObserver>();
        gui.Cam = gui.GetComponent<Camera>();
        foreach (string menu in new[] { "OptionsMenu", "PauseMenu" })
        {
            // The menus are named as the OpenMenu calls below pass them.
            new GameObject(menu, typeof(MenuWindow));
        }
        MenuManager menuManager = MenuManager.Instance;
        Func<GameObject> button = () => new GameObject("HideGui").AddComponent<DisableGuiCameraButton>().gameObject;

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameObject withoutFlag = button();
        // Each button decides on its first frame whether to stay shown. It hides without the
        // CAN_DISABLE_GUI flag, shows with the flag when online, and hides when offline.
        Engine.Frame();
        Assert.False(withoutFlag.activeSelf);
        PluginManager.Parameters["CAN_DISABLE_GUI"] = "true";
        GameObject shown = button();
        Engine.Frame();
        Assert.True(shown.activeSelf);

        // The button already shown stays active after going offline; only buttons started
        // afterwards see the new reachability.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameObject offline = button();
        Engine.Frame();
        Assert.False(offline.activeSelf);

        // Pressing turns the GUI camera off. Opening the options menu leaves it off, while opening
        // the pause menu turns it back on.
        Press(shown.transform);
        Assert.False(gui.Cam.enabled);
        menuManager.OpenMenu("OptionsMenu", true);
        Assert.False(gui.Cam.enabled);
        menuManager.OpenMenu("PauseMenu", true);
        Assert.True(gui.Cam.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ObjectsShowOrHideWithTheCameraTypeAtEachChange()
    {
        CameraSettingsManager settings = CameraSettings();
        Func<bool, ShowElementWithCameraType> shown = stateWithCamera =>
        {
            var element = new GameObject("Shown");
            // Built inactive so cameraType and stateWithCamera are set before the component's
            // start-up code runs on SetActive(true).
            element.SetActive(false);
            element.AddComponent<ShowElementWithCameraType>().cameraType = CameraType.Cabin;
            element.GetComponent<ShowElementWithCameraType>().stateWithCamera = stateWithCamera;
            element.SetActive(true);
            return element.GetComponent<ShowElementWithCameraType>();
        };
        ShowElementWithCameraType cabinOnly = shown(true), hiddenInCabin = shown(false);
        GameScene.Start();
        // Before any change the camera is not the cabin, so stateWithCamera true hides the element
        // and false shows it. Each change to or from the cabin flips both.
        Assert.False(cabinOnly.gameObject.activeSelf);
        Assert.True(hiddenInCabin.gameObject.activeSelf);

        settings.ChangeCameraType(CameraType.Cabin);
        Assert.True(cabinOnly.gameObject.activeSelf);
        Assert.False(hiddenInCabin.gameObject.activeSelf);

        // An outside position is set before switching to Orbit; leaving the cabin swaps both
        // elements back.
        settings.SetOutsideCameraPosition(RelativeCameraPosition.Front);
        settings.ChangeCameraType(CameraType.Orbit);
        Assert.False(cabinOnly.gameObject.activeSelf);
        Assert.True(hiddenInCabin.gameObject.activeSelf);
    }

    [Fact]
    public void TheChaseCameraLooksFromTheFrontWhileTheVehicleReversesAndFromBehindWhenItDrivesOn()
    {
        CameraSettingsManager settings = CameraSettings();
        settings.ChangeCameraType(CameraType.In);
        settings.SetOutsideCameraPosition(RelativeCameraPosition.Back);
        var car = new GameObject("Car", typeof(Rigidbody), typeof(Vehicle), typeof(VehicleAutomaticCamera)).GetComponent<Vehicle>();
        // Turned 90 degrees about y, so the car's forward is +x and a velocity of -3 along x means
        // reversing.
        car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

        Drive(car, new Vector3(-3f, 0f, 0f));
        Engine.Frame();
        // Reversing switches the chase camera to the front view with yaw 180.
        Assert.Equal(RelativeCameraPosition.Front, settings.CurrentCameraPosition);
        Assert.Equal(180f, settings.CarCamera.yawAngle);

        Drive(car, new Vector3(1f, 0f, 0f));
        Engine.Frame();
        // A forward speed of 1 is not enough to switch back. At 3 the camera returns to the back
        // view with yaw 0.
        Assert.Equal(RelativeCameraPosition.Front, settings.CurrentCameraPosition);
        Drive(car, new Vector3(3f, 0f, 0f));
        Engine.Frame();
        Assert.Equal(RelativeCameraPosition.Back, settings.CurrentCameraPosition);
        Assert.Equal(0f, settings.CarCamera.yawAngle);

        settings.ChangeCameraType(CameraType.Orbit);
        Drive(car, new Vector3(-3f, 0f, 0f));
        Engine.Frame();
        // With the orbit camera, reversing no longer moves the camera to the front.
        Assert.Equal(RelativeCameraPosition.Back, settings.CurrentCameraPosition);
    }

    [Fact]
    public void TheViewButtonCyclesItsViewsFromTheFirstOnEachVehicleAndAfterAFreeMoveFirstReturnsToTheCurrentView()
    {
        CameraSettingsManager settings = CameraSettings();
        var drag = new GameObject("Drag").AddComponent<DragObserver>();
        new GameObject("FreeMove").AddComponent<CameraFreeMove>();
        GameManager game = GameScene.Start();
        var toggle = new GameObject("ToggleView").AddComponent<ToggleView>();
        toggle.views = new List<ToggleView.ViewType>
        {
            new ToggleView.ViewType(CameraType.In, RelativeCameraPosition.Back),
            new ToggleView.ViewType(CameraType.Orbit, RelativeCameraPosition.Front),
            new ToggleView.ViewType(CameraType.Cabin, RelativeCameraPosition.Back)
        };
        var toggled = new List<CameraType>();
        // Each toggle is recorded, so the list below shows which views the button announced.
        toggle.OnToggled += toggled.Add;
        Engine.Frame();

        game.LoadLevel();
        Engine.Frame();
        // Loading a level starts on the first view in the list.
        Assert.Equal(CameraType.In, settings.CurrentCamType);
        Press(toggle);
        Assert.Equal(CameraType.Orbit, settings.CurrentCamType);
        // The second view is orbit from the front, which gives yaw 180.
        Assert.Equal(180f, settings.CarCamera.yawAngle);

        drag.OnDrag(new Vector2(100f, 0f));
        Assert.Equal(RelativeCameraPosition.Free, settings.CurrentCameraPosition);
        // A drag of 100 along x puts the camera in the free position at yaw 200, 20 degrees past
        // the view.
        Assert.Equal(200f, settings.CarCamera.yawAngle);
        Press(toggle);
        Assert.Equal(CameraType.Orbit, settings.CurrentCamType);
        // After a free move, a press returns to the current view, orbit from the front, instead of
        // moving on.
        Assert.Equal(RelativeCameraPosition.Front, settings.CurrentCameraPosition);

        Press(toggle);
        Press(toggle);
        // Orbit is recorded twice because the return from the free move counts as a toggle too.
        // The next presses reach Cabin and then wrap to In.
        Assert.Equal(new[] { CameraType.Orbit, CameraType.Orbit, CameraType.Cabin, CameraType.In }, toggled);
        Press(toggle);
        game.RestartLevel();
        Engine.Frame();
        // After one more press, a restart goes back to the first view, In.
        Assert.Equal(CameraType.In, settings.CurrentCamType);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCabinSteeringWheelFollowsTheSteeringOnlyInTheCabinView()
    {
        CameraSettingsManager settings = CameraSettings();
        var car = new GameObject("Car", typeof(CarController)).GetComponent<CarController>();
        var wheel = new GameObject("SteeringWheel");
        wheel.transform.SetParent(car.transform, false);
        // The wheel's tilt of 20 degrees about x must be kept while it turns about z.
        wheel.transform.localEulerAngles = new Vector3(20f, 0f, 0f);
        wheel.AddComponent<CabinWheel>();

        car.steering = 0.5f;
        Engine.Run(1f);
        // Outside the cabin view the wheel does not follow a steering of 0.5.
        Assert.Equal(0f, wheel.transform.localEulerAngles.z, 3);

        settings.ChangeCameraType(CameraType.Cabin);
        Engine.Run(5f);
        // In the cabin, a steering of 0.5 turns the wheel over time to 270, that is -90 degrees.
        Assert.Equal(270f, wheel.transform.localEulerAngles.z, 1);
        Assert.Equal(20f, wheel.transform.localEulerAngles.x, 3);

        car.steering = 0f;
        Engine.Run(2f);
        // With steering back at 0 the wheel returns to 0, read through DeltaAngle so that 360 also
        // counts as 0.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, wheel.transform.localEulerAngles.z), 1);
    }
}
