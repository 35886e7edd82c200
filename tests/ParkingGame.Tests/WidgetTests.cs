/*
 * Tests for small gameplay and GUI components, each built from bare GameObjects on a reset
 * GameScene and advanced through the Engine test host with Frame and Run. They cover a sliding GUI
 * panel, the invert-joystick and steering-mode buttons, the wing animation speed, blinking deluxe
 * lights, alpha textures for clipping materials, the start-light countdown, truck cabin sway and
 * the helicopter dpad channels. The two buttons save settings through RemotePrefsAgent and notify
 * FlightManager. Helpers create placeholder visuals, compare vectors within a tolerance and
 * simulate a touch on an ObserverCollider. Every test ends by asserting that no component threw
 * during the frames it ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using PluginAgents;
using UnityEngine;
using Xunit;

/// <summary>
/// The constructor and Dispose reset GameScene around each test so objects and singletons from one
/// test do not reach the next.
/// </summary>
public class WidgetTests : IDisposable
{
    public WidgetTests()
    {
        GameScene.Reset();
    }

    public void Dispose()
    {
        GameScene.Reset();
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // A tolerance of 0.01 units absorbs easing and float error, and the message shows both
        // vectors on failure.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    /// <summary>
    /// Returns count new active GameObjects that serve as on/off visuals; the tests read their
    /// activeSelf.
    /// </summary>
    private static GameObject[] Objects(int count)
    {
        return Enumerable.Range(0, count).Select(i => new GameObject("Visual" + i)).ToArray();
    }

    /// <summary>
    /// Simulates a tap by calling OnTouchDown with a default touch.
    /// </summary>
    private static void Touch(ObserverCollider button)
    {
        button.OnTouchDown(new ObserverTouch());
    }

    [Fact]
    public void APanelSlidesToItsHiddenAndShownPositionsWhileTimeStandsStillAndIsDeactivatedAfterHiding()
    {
        // The panel is configured on an inactive object, so hideAtAwake acts on the settings below
        // once the object is activated.
        var go = new GameObject("Panel");
        go.SetActive(false);
        go.transform.position = new Vector3(1f, 2f, 3f);
        var panel = go.AddComponent<GuiTranslateObject>();
        // With delta set, the hidden position is derived from the start position and
        // hideOrDeltaPos; the test expects (11, 2, 3).
        panel.delta = true;
        panel.hideOrDeltaPos = new Vector3(10f, 0f, 5f);
        panel.hideAtAwake = true;
        panel.disableObjectAfterHide = true;
        go.SetActive(true);
        var hidden = new Vector3(11f, 2f, 3f);
        AssertNear(hidden, go.transform.position);
        // Hiding at Awake jumps straight to the hidden position and leaves the component disabled,
        // so it runs only while sliding.
        Assert.False(panel.enabled);

        // With time scale 0 the slide must still advance. After 0.5 s it lies strictly between the
        // two ends, and after 2 s more it has arrived and disabled itself while the object stays
        // active.
        Time.timeScale = 0f;
        panel.Show();
        Engine.Run(0.5f);
        Assert.InRange(go.transform.position.x, 1.1f, 10.9f);
        Engine.Run(2f);
        AssertNear(new Vector3(1f, 2f, 3f), go.transform.position);
        Assert.False(panel.enabled);
        Assert.True(go.activeSelf);

        // Hide slides back, and because disableObjectAfterHide is set, the whole object is
        // deactivated at the end.
        panel.Hide();
        Engine.Run(2.5f);
        AssertNear(hidden, go.transform.position);
        Assert.False(go.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APanelInLocalPositionsMovedByTranslateObjectShowsAtItsNewPlace()
    {
        var go = new GameObject("Panel");
        go.SetActive(false);
        go.transform.SetParent(new GameObject("Parent").transform, false);
        go.transform.localPosition = new Vector3(1f, 2f, 3f);
        var panel = go.AddComponent<GuiTranslateObject>();
        // useLocalPos makes the panel read and write localPosition under its parent.
        panel.useLocalPos = true;
        go.SetActive(true);
        // TranslateObject shifts the shown position by (4, 0, 0), so Show ends at (5, 2, 3) rather
        // than the original (1, 2, 3).
        panel.TranslateObject(new Vector3(4f, 0f, 0f));
        panel.Show();
        Engine.Run(2.5f);
        AssertNear(new Vector3(5f, 2f, 3f), go.transform.localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheInvertJoystickButtonTogglesTheSavedSettingAndItsVisualsAndTellsTheFlightControls()
    {
        // Sets the loaded level to the game scene name and adds a Settings MenuWindow under a
        // MenuManager, so OpenMenu can be used later; told collects every value FlightManager
        // raises on InvertInput.
        Application.loadedLevelName = UnitySceneManager.GameSceneName;
        var menus = new GameObject("Menus");
        new GameObject("Settings", typeof(MenuWindow)).transform.SetParent(menus.transform, false);
        menus.AddComponent<MenuManager>();
        FlightManager flight = new GameObject("Flight").AddComponent<FlightManager>();
        var told = new List<bool>();
        flight.InvertInput += told.Add;
        var button = new GameObject("InvertButton", typeof(ObserverCollider));
        var invert = button.AddComponent<InvertJoystickButton>();
        GameObject[] visuals = Objects(2);
        invert.visON = visuals[0];
        invert.visOFF = visuals[1];

        // On the first frame the setting is saved as 0, the OFF visual shows, and FlightManager is
        // told false once. The fallback 100 would reveal a missing key.
        Engine.Frame();
        Assert.Equal(0, RemotePrefsAgent.GetInt("invertInput", 100));
        Assert.Equal(new[] { false, true }, visuals.Select(x => x.activeSelf));
        Assert.Equal(new[] { false }, told);

        // A touch flips the saved value to 1, swaps the visuals and tells FlightManager true.
        Touch(button.GetComponent<ObserverCollider>());
        Assert.Equal(1, RemotePrefsAgent.GetInt("invertInput", 100));
        Assert.Equal(new[] { true, false }, visuals.Select(x => x.activeSelf));
        Assert.True(told.Last());

        // Setting the mode on FlightManager directly also saves 0 and updates the button's
        // visuals.
        flight.SetInvertInputMode(false);
        Assert.Equal(0, RemotePrefsAgent.GetInt("invertInput", 100));
        Assert.Equal(new[] { false, true }, visuals.Select(x => x.activeSelf));

        // Opening the Settings menu reloads the saved value into the visuals.
        RemotePrefsAgent.SetInt("invertInput", 1);
        MenuManager.Instance.OpenMenu("Settings", false);
        Assert.True(visuals[0].activeSelf);

        // Once the button is destroyed, a mode change no longer touches its visuals and does not
        // throw.
        UnityEngine.Object.Destroy(button);
        flight.SetInvertInputMode(false);
        Assert.True(visuals[0].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Visuals are assigned in the order pro ON, pro OFF, casual2 ON, casual2 OFF, which is the
    /// order the activeSelf assertions use.
    /// </summary>
    private static SteeringModeSwitch SteeringSwitch(GameObject[] visuals)
    {
        var steering = new GameObject("Steering").AddComponent<SteeringModeSwitch>();
        steering.ocCas2 = new GameObject("Casual2", typeof(ObserverCollider)).GetComponent<ObserverCollider>();
        steering.ocPro = new GameObject("Pro", typeof(ObserverCollider)).GetComponent<ObserverCollider>();
        steering.proModeON = visuals[0];
        steering.proModeOFF = visuals[1];
        steering.casual_2_ModeON = visuals[2];
        steering.casual_2_ModeOFF = visuals[3];
        return steering;
    }

    [Fact]
    public void TheSteeringModeSwitchSelectsCasualOrProSavesItAndTellsTheFlightControls()
    {
        FlightManager flight = new GameObject("Flight").AddComponent<FlightManager>();
        // FlightManager starts in pro mode, yet with no saved choice the switch selects casual2 on
        // its first frame, saves 2, and shows pro OFF and casual2 ON.
        flight.flightSimulatorType = FlightSimulatorTypes.pro;
        GameObject[] visuals = Objects(4);
        SteeringModeSwitch steering = SteeringSwitch(visuals);

        Engine.Frame();
        Assert.Equal(FlightSimulatorTypes.casual2, flight.flightSimulatorType);
        Assert.Equal(2, RemotePrefsAgent.GetInt("GameSteeringFlightMode", -1));
        Assert.Equal(new[] { false, true, true, false }, visuals.Select(x => x.activeSelf));

        // Touching a collider selects that mode: pro saves 1, casual2 saves 2, and FlightManager
        // follows each time.
        Touch(steering.ocPro);
        Assert.Equal(FlightSimulatorTypes.pro, flight.flightSimulatorType);
        Assert.Equal(1, RemotePrefsAgent.GetInt("GameSteeringFlightMode", -1));
        Assert.Equal(new[] { true, false, false, true }, visuals.Select(x => x.activeSelf));

        Touch(steering.ocCas2);
        Assert.Equal(FlightSimulatorTypes.casual2, flight.flightSimulatorType);
        Assert.Equal(2, RemotePrefsAgent.GetInt("GameSteeringFlightMode", -1));

        // With 0 saved and no FlightManager present, a new switch shows both OFF visuals and
        // leaves the saved value at 0.
        RemotePrefsAgent.SetInt("GameSteeringFlightMode", 0);
        UnityEngine.Object.Destroy(flight.gameObject);
        GameObject[] menuVisuals = Objects(4);
        SteeringSwitch(menuVisuals);
        Engine.Frame();
        Assert.Equal(new[] { false, true, false, true }, menuVisuals.Select(x => x.activeSelf));
        Assert.Equal(0, RemotePrefsAgent.GetInt("GameSteeringFlightMode", -1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheWingAnimationSpeedEasesTowardTwiceTheThrottleWithinItsLimits()
    {
        PlayerInput input = new GameObject("Input").AddComponent<PlayerInput>();
        // The Animation read here sits on the same object as WignAnim.
        Animation wing = new GameObject("Wing").AddComponent<WignAnim>().GetComponent<Animation>();

        // With zero throttle the wing clip plays at the lower limit, 0.5.
        Engine.Frame();
        Assert.True(wing.IsPlaying("wing"));
        Assert.Equal(0.5f, wing["wing"].speed);

        // Throttle 1 targets a speed of 2. One frame moves only a small step (0.51 to 0.52), and
        // after 3 s the speed sits at the upper limit, 1.2.
        input.Throttle = 1f;
        Engine.Frame();
        Assert.InRange(wing["wing"].speed, 0.51f, 0.52f);
        Engine.Run(3f);
        Assert.Equal(1.2f, wing["wing"].speed);

        // Throttle 0.05 targets 0.1, below the floor, and the speed is back at 0.5 after a single
        // frame.
        input.Throttle = 0.05f;
        Engine.Frame();
        Assert.Equal(0.5f, wing["wing"].speed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDeluxeLightsBlinkEvery16FramesAndRestartWhenEnabledAgain()
    {
        var lamp = new GameObject("DeluxeLights");
        // Added while inactive so both lamp objects are assigned before activation, which shows
        // the ON lamp.
        lamp.SetActive(false);
        var lights = lamp.AddComponent<DeluxeLightAnim>();
        lights.lightOff = new GameObject("Off");
        lights.lightOn = new GameObject("On");
        lamp.SetActive(true);
        Assert.True(lights.lightOn.activeSelf);
        Assert.False(lights.lightOff.activeSelf);

        var toggles = new List<int>();
        // Records every frame on which the ON lamp changes, and the two lamps differ at each
        // change. Toggles come at 16 and 32; re-enabling after frame 40 restarts the count, so the
        // next toggle is at 40 + 16 = 56 instead of 48.
        for (int frame = 1; frame <= 64; frame++)
        {
            bool wasOn = lights.lightOn.activeSelf;
            Engine.Frame();
            if (lights.lightOn.activeSelf != wasOn)
            {
                toggles.Add(frame);
                Assert.NotEqual(lights.lightOn.activeSelf, lights.lightOff.activeSelf);
            }
            if (frame == 40)
            {
                lamp.SetActive(false);
                lamp.SetActive(true);
            }
        }
        Assert.Equal(new[] { 16, 32, 56 }, toggles);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Builds a renderer with the ex2D clipping shader, a 1x1 main texture named textureName, no
    /// alpha texture and _HasAlphaChannel set to 1; the texture name is what the alpha lookups
    /// below are keyed on.
    /// </summary>
    private static Renderer ClippedSprite(string textureName)
    {
        var material = new Material(Shader.Find("ex2D/Alpha Blended (Clipping)"));
        material.mainTexture = new Texture2D(1, 1) { name = textureName };
        material.SetTexture("_AlphaTex", null);
        material.SetFloat("_HasAlphaChannel", 1f);
        var renderer = new GameObject(textureName).AddComponent<Renderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    [Fact]
    public void ClippingMaterialsGetTheirAlphaTexturesFromResourcesByAtlasNameOrTheQualityLoadersPaths()
    {
        var atlasAlpha = new Texture2D(1, 1);
        var lowAlpha = new Texture2D(1, 1);
        var hiAlpha = new Texture2D(1, 1);
        // Registers resource assets: one atlas alpha found by texture name and two paths the
        // quality loader lists.
        Engine.RegisterAsset("2D/Atlases/Gui/Gui_alpha", atlasAlpha);
        Engine.RegisterAsset("2D/Low/Road_alpha", lowAlpha);
        Engine.RegisterAsset("2D/Hi/Sky_alpha", hiAlpha);
        Renderer gui = ClippedSprite("Gui");
        Renderer opaque = ClippedSprite("Gui");
        // Same texture name on a non-clipping shader; this material must be left alone.
        opaque.sharedMaterial.shader = Shader.Find("Diffuse");

        var handler = new GameObject("Handler").AddComponent<ExClippingShaderHandler>();
        // Nothing is assigned on the first frame. On the second, the Gui material gets the atlas
        // alpha from 2D/Atlases/Gui/Gui_alpha and _HasAlphaChannel drops to 0.
        Engine.Frame();
        Assert.Null(gui.sharedMaterial.GetTexture("_AlphaTex"));
        Engine.Frame();
        Assert.Same(atlasAlpha, gui.sharedMaterial.GetTexture("_AlphaTex"));
        Assert.Equal(0f, gui.sharedMaterial.GetFloat("_HasAlphaChannel"));
        Assert.Null(opaque.sharedMaterial.GetTexture("_AlphaTex"));

        UnityEngine.Object.Destroy(handler.gameObject);
        Renderer road = ClippedSprite("Road");
        Renderer sky = ClippedSprite("Sky");
        // With a TextureQualityLoader beside the handler, alpha textures come from the loader's
        // paired paths: the low-res alpha for Road and the hi-res alpha for Sky.
        var loaderObject = new GameObject("Loader");
        loaderObject.AddComponent<TextureQualityLoader>().materialData.Add(new TextureQualityLoader.MaterialData
        {
            pathLowResAndroid_no_alpha = "2D/Low/Road", pathLowResAndroid_alpha = "2D/Low/Road_alpha",
            pathHiResAndroid_no_alpha = "2D/Hi/Sky", pathHiResAndroid_alpha = "2D/Hi/Sky_alpha"
        });
        loaderObject.AddComponent<ExClippingShaderHandler>();
        Engine.Run(0.1f);
        Assert.Same(lowAlpha, road.sharedMaterial.GetTexture("_AlphaTex"));
        Assert.Same(hiAlpha, sky.sharedMaterial.GetTexture("_AlphaTex"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheStartLightsCountDownAfterTheLevelLoadsAndThenLetTheCarDrive()
    {
        // Registering the car prefab lets RestartLevel spawn the vehicle; DelayStart is configured
        // on an inactive object with three red lights, three green lights and three frames.
        GameManager game = GameScene.Start();
        GameScene.RegisterPrefab("Vehicles/Car0/Normal/Car", GameScene.VehicleLayer, typeof(LevelElement), typeof(Car), typeof(Drivetrain));
        var lightsObject = new GameObject("StartLights");
        lightsObject.SetActive(false);
        var lights = lightsObject.AddComponent<DelayStart>();
        lights.number = lightsObject.AddComponent<exSpriteFont>();
        lights.RedLights = Objects(3);
        lights.GreenLights = Objects(3);
        lights.LightFrames = Objects(3);
        lightsObject.SetActive(true);

        game.RestartLevel();
        var car = (Car)game.Vehicle;
        // Half a second after the restart no number is shown yet: the text is empty with a red top
        // colour, red lights and frames are on, greens are off, and the car is locked.
        Engine.Run(0.5f);
        Assert.False(car.CanDrive);
        Assert.Equal(string.Empty, lights.number.text);
        Assert.Equal(new Color(1f, 0f, 0f), lights.number.topColor);
        Assert.All(lights.RedLights.Concat(lights.LightFrames), x => Assert.True(x.activeSelf));
        Assert.All(lights.GreenLights, x => Assert.False(x.activeSelf));

        // Each following second shows 3, 2 and then 1 with the car still locked; after 1 the red
        // lights are off.
        foreach (string number in new[] { "3", "2", "1" })
        {
            Engine.Run(1f);
            Assert.Equal(number, lights.number.text);
            Assert.False(car.CanDrive);
        }
        Assert.All(lights.RedLights, x => Assert.False(x.activeSelf));

        // The fourth second shows GO! with a green bottom colour, unlocks the car and lights the
        // greens and frames. One second later the text clears and the frames switch off.
        Engine.Run(1f);
        Assert.Equal("GO!", lights.number.text);
        Assert.Equal(new Color(0f, 1f, 0f), lights.number.botColor);
        Assert.True(car.CanDrive);
        Assert.All(lights.GreenLights.Concat(lights.LightFrames), x => Assert.True(x.activeSelf));
        Engine.Run(1f);
        Assert.Equal(string.Empty, lights.number.text);
        Assert.All(lights.LightFrames, x => Assert.False(x.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheTruckCabinSwaysWithSteeringOnlyWhileMovingAndRecentres()
    {
        // The four wheels get Wheel components on both axles, and the cabin is a child of the
        // truck with its own front part.
        var truck = new GameObject("Truck", typeof(Rigidbody), typeof(CarController), typeof(CarDynamics));
        Axles axles = truck.AddComponent<Axles>();
        foreach (Axle axle in new[] { axles.frontAxle, axles.rearAxle })
        {
            axle.leftWheel = new GameObject("Wheel", typeof(Wheel)).GetComponent<Wheel>();
            axle.rightWheel = new GameObject("Wheel", typeof(Wheel)).GetComponent<Wheel>();
        }
        var cabinObject = new GameObject("Cabin");
        cabinObject.transform.SetParent(truck.transform, false);
        var cabin = cabinObject.AddComponent<CabinControl>();
        cabin.frontCabin = new GameObject("FrontCabin").transform;
        cabin.frontCabin.SetParent(cabinObject.transform, false);
        var controller = truck.GetComponent<CarController>();

        // Full steering while standing still keeps the cabin angle at 0, so sway needs motion.
        controller.steerInput = 1f;
        Engine.Run(0.5f);
        Assert.Equal(0f, cabin.cabinAngle);

        // At 10 units/s forward the angle is 5 after one frame, and after another 0.5 s the front
        // cabin's yaw reaches 40 degrees.
        truck.GetComponent<Rigidbody>().velocity = truck.transform.forward * 10f;
        Engine.Frame();
        Assert.Equal(5f, cabin.cabinAngle, 3);
        Engine.Run(0.5f);
        Assert.Equal(40f, cabin.frontCabin.localRotation.eulerAngles.y, 2);

        // Released steering recentres gradually: 3 s later the angle is between 0.5 and 3, and the
        // front cabin's yaw equals it.
        controller.steerInput = 0f;
        Engine.Run(3f);
        Assert.InRange(cabin.cabinAngle, 0.5f, 3f);
        Assert.Equal(cabin.cabinAngle, cabin.frontCabin.localRotation.eulerAngles.y, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheHelicopterDpadDrivesTheThrottleAndTailRotorChannelsAndTurnsTowardThePad()
    {
        // On its first frame the controller on the pad object provides two InputControll channels,
        // named Throttle and TailRotor in that order.
        var heli = new GameObject("Heli").AddComponent<HeliController>();
        var pad = new GameObject("Dpad", typeof(DynamicDpad));
        var controls = pad.AddComponent<ThrottleTailController>();
        DynamicDpad dpad = pad.GetComponent<DynamicDpad>();
        Engine.Frame();
        InputControll[] channels = pad.GetComponents<InputControll>();
        Assert.Equal(new[] { "Throttle", "TailRotor" }, channels.Select(x => x.name));

        // Axes (0.7, -0.8) give Throttle -1 and TailRotor 1 after one frame. Axes (0.3, 0.6) give
        // 1 and 0 after 3 s, and the pad turns to within a degree of facing (0.3, 0, 0.6).
        dpad.Axes = new Vector2(0.7f, -0.8f);
        Engine.Frame();
        Assert.Equal(new[] { -1f, 1f }, channels.Select(x => x.Value));
        dpad.Axes = new Vector2(0.3f, 0.6f);
        Engine.Run(3f);
        Assert.Equal(new[] { 1f, 0f }, channels.Select(x => x.Value));
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(new Vector3(0.3f, 0f, 0.6f)), pad.transform.rotation) < 1f);

        // Assigning a separate rotationDpad makes the pad turn toward that pad's direction, here
        // left, instead of following its own axes.
        controls.rotationDpad = new GameObject("AimPad").AddComponent<DynamicDpad>();
        controls.rotationDpad.Axes = new Vector2(-1f, 0f);
        Engine.Run(3f);
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.left), pad.transform.rotation) < 1f);

        // With the helicopter destroyed, new input on either pad changes neither the channels nor
        // the rotation, and nothing throws.
        UnityEngine.Object.Destroy(heli.gameObject);
        dpad.Axes = new Vector2(0f, -1f);
        controls.rotationDpad.Axes = new Vector2(1f, 0f);
        Engine.Run(1f);
        Assert.Equal(new[] { 1f, 0f }, channels.Select(x => x.Value));
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.left), pad.transform.rotation) < 1f);
        Assert.Empty(Engine.Exceptions);
    }
}
