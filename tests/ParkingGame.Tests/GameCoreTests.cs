/*
 * Plays level01 through the real game components on a host engine, with frames and trigger
 * contacts driven by hand. GameScene registers the prefabs the level names and builds the game
 * scene's managers. Its Reset clears the engine, the static singletons, the initialization flag
 * and a per-process data folder, so no state passes between tests. Each test starts the scene,
 * sends OnTriggerEnter in place of physics, and advances time with Engine.Frame or Engine.Run. It
 * then checks game state, events and saved level files, and finishes by asserting that the engine
 * logged no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Performance;
using ParkingGame.Waypoints;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for tests that play a level: the prefabs that level01 names, built from the real components, and
/// the game scene's objects; and a fresh start in the game scene, the game's static singletons reset.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Layer given to the vehicle prefab and to the trailer in the warning zone test.
    /// </summary>
    public static readonly int VehicleLayer = LayerMask.NameToLayer("Vehicle");

    public static void Reset()
    {
        Engine.Reset();
        // The private static fields are set to null by reflection so the next Instance builds a
        // fresh singleton; GameManager's field is InstanceInit rather than instance.
        typeof(LevelDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(PersistentLevelStateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GameManager).GetField("InstanceInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Fast is the class every test starts with; the loading test lowers it to Slow before
        // Start.
        DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Fast);
        UnitySceneManager.LoadUnityScene(UnitySceneManager.GameSceneName);
        // IsInitialized goes back to false so each test begins as an application that has not yet
        // initialized.
        typeof(ApplicationInitialization).GetProperty("IsInitialized").SetValue(null, false);
        // Each test process gets its own data folder under the temp path, deleted here so saved
        // level and garage state from one test never reaches the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ParkingGameTests", Environment.ProcessId.ToString());
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
    }

    /// <summary>
    /// Builds the game scene's objects (with the menu manager of the application's start, and the menus it holds, where
    /// none is running yet) with level01 selected, which the game config gives Car0, and runs the first frame, which loads the
    /// level, and the second, which starts it.
    /// </summary>
    public static GameManager Start()
    {
        // Car0 is registered under the path level01 uses and renamed from Car, the name
        // RegisterPrefab takes from the path, so the vehicle's name can be checked.
        RegisterPrefab("Vehicles/Car0/Normal/Car", VehicleLayer, typeof(LevelElement), typeof(Vehicle)).name = "Car0";
        RegisterPrefab("Gameplay/Waypoint", 0, typeof(Waypoint));
        var zoneVisuals = new GameObject("ZoneVisuals");
        zoneVisuals.SetActive(false);
        // The zone visuals get a 2 by 1 by 2 box; the finish test expects their clone scaled to
        // (0.5, 1, 0.5) from it.
        zoneVisuals.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(2f, 1f, 2f));
        Engine.RegisterAsset("ZoneVisuals", zoneVisuals);
        RegisterPrefab("Gameplay/ParkingZone", 0, typeof(EnterZoneFinish)).GetComponent<EnterZoneFinish>().zoneVisuals = zoneVisuals;
        RegisterPrefab("Props/TrafficCone", 0, typeof(LevelElement));
        RegisterPrefab("Gameplay/Pickup", 0, typeof(Pickup));

        // The menu manager and the menus it holds outlast scene loads, so they are built only when
        // none is running; the pause and end game menus are made on every start.
        if (MenuManager.Instance == null)
        {
            var menus = new GameObject("Menus");
            Menu("BackgroundMenu").transform.SetParent(menus.transform, false);
            Menu("Loading").transform.SetParent(menus.transform, false);
            menus.AddComponent<MenuManager>();
        }
        Menu("PauseMenu");
        Menu("EndGameMenu");
        // GameManager is added last, once the components it works with are on the same object.
        var managers = new GameObject("GameManager", typeof(EndGameAnimation), typeof(CrashHandling), typeof(WaypointManager),
            typeof(PlayerInput), typeof(MessageDisplayManager));
        var game = managers.AddComponent<GameManager>();

        // The level is chosen through the shared settings; the vehicle type is not set here, and
        // loading replaces it with the config's Car0.
        GameLevelSettings level = GameSettings.Instance.levelSettings;
        level.LevelName = "level01";
        level.GameMode = GameMode.Parking;
        level.GameDifficulty = GameDifficulty.Normal;
        // The first frame loads the level and the second starts it, so the returned game is
        // already Playing.
        Engine.Frame();
        Engine.Frame();
        return game;
    }

    public static GameObject Menu(string name)
    {
        var window = new GameObject(name, typeof(MenuWindow));
        window.SetActive(false);
        return window;
    }

    public static GameObject RegisterPrefab(string elementPath, int layer, params Type[] components)
    {
        // The name is the path's last segment: Gameplay/ParkingZone gives ParkingZone, which the
        // loading test checks on the placed zone.
        var prefab = new GameObject(elementPath.Substring(elementPath.LastIndexOf('/') + 1));
        // An inactive template gets no Awake or Update of its own; only the copies the loader
        // places run.
        prefab.SetActive(false);
        prefab.layer = layer;
        // Each element gets a trigger collider so OnTriggerEnter can be sent to it, and the
        // vehicle has a collider to pass.
        prefab.AddComponent<BoxCollider>().isTrigger = true;
        foreach (Type component in components)
        {
            prefab.AddComponent(component);
        }
        // The key is the element resource path plus the element path, which is how the loader
        // finds the prefab from the level data.
        Engine.RegisterAsset(LevelDataManager.elementsResourcePath + elementPath, prefab);
        return prefab;
    }

    public static T[] Elements<T>()
    {
        // Only elements the level element manager lists, which leaves out the registered
        // templates.
        return LevelElementManager.Instance.Elements.OfType<T>().ToArray();
    }

    /// <summary>
    /// The vehicle's collider enters the object's trigger, as the physics would report it.
    /// </summary>
    public static void Enter(Component trigger, Collider collider = null)
    {
        // SendMessage calls the component's OnTriggerEnter directly in place of a physics contact;
        // with no collider given, the current vehicle's is passed.
        trigger.SendMessage("OnTriggerEnter", collider ?? GameManager.Instance.Vehicle.GetComponent<Collider>());
    }

    /// <summary>
    /// Drives through the waypoints in order and into the parking zone, then runs a frame.
    /// </summary>
    public static void DriveToFinish()
    {
        // Waypoints are entered in the order the element manager lists them, which the finish test
        // shows to be the order the finish accepts.
        foreach (Waypoint waypoint in Elements<Waypoint>())
        {
            Enter(waypoint);
        }
        Enter(Elements<EnterZoneFinish>()[0]);
        // The frame lets the game act on the finish and move into the end game animation.
        Engine.Frame();
    }
}

public class GameCoreTests : IDisposable
{
    public GameCoreTests()
    {
        // Reset also runs in Dispose, so a failing test leaves no scene, singletons or files
        // behind.
        GameScene.Reset();
    }

    public void Dispose()
    {
        GameScene.Reset();
    }

    [Fact]
    public void LoadingALevelPlacesItsElementsWithTheVehicleTheConfigNamesAndSkipsThoseTooHeavyForTheDevice()
    {
        // The Slow class and a Car1 choice are set before Start; the config overrides the vehicle,
        // and the slow class leaves out one traffic cone.
        DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Slow);
        GameSettings.Instance.levelSettings.VehicleType = VehicleType.Car1;
        GameManager game = GameScene.Start();

        Assert.True(game.IsLevelLoaded);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.Equal(40f, game.CurrentLevelSettings.TargetTime);
        Assert.Equal(VehicleType.Car0, GameSettings.Instance.levelSettings.VehicleType);
        Assert.Equal("Car0", game.Vehicle.name);
        Assert.Equal(Vector3.zero, game.Vehicle.transform.position);
        Assert.Equal(new[] { new Vector3(0f, 0f, 20f), new Vector3(15f, 0f, 35f) },
            GameScene.Elements<Waypoint>().Select(x => x.transform.position));
        EnterZoneFinish zone = GameScene.Elements<EnterZoneFinish>().Single();
        Assert.Equal("ParkingZone", zone.name);
        // Compared to three decimal places, since a rotation read back as Euler angles carries
        // float error.
        Assert.Equal(90f, zone.transform.rotation.eulerAngles.y, 3);
        Assert.Single(GameScene.Elements<LevelElement>(), x => x.elementPath == "Props/TrafficCone");

        // Reloading on a Fast device adds the cone left out before. The vehicle, two waypoints,
        // the zone, the pickup and two cones make 7 elements.
        DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Fast);
        game.LoadLevel();

        Assert.Equal(2, GameScene.Elements<LevelElement>().Count(x => x.elementPath == "Props/TrafficCone"));
        Assert.Equal(7, GameScene.Elements<LevelElement>().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EnteringTheZoneAfterAllWaypointsInOrderFinishesTheLevelOncePerLoad()
    {
        GameManager game = GameScene.Start();
        int finished = 0;
        game.GameFinished += () => finished++;
        Waypoint[] waypoints = GameScene.Elements<Waypoint>();
        EnterZoneFinish zone = GameScene.Elements<EnterZoneFinish>()[0];

        // Entering the zone first and a waypoint out of order must neither finish the level nor
        // show the zone visuals.
        GameScene.Enter(zone);
        GameScene.Enter(waypoints[1]);
        Engine.Run(1f);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.False(WaypointManager.Instance.VisitedAll);
        Assert.Null(GameObject.Find("ZoneVisuals(Clone)"));

        // Both waypoints visited in order show the zone visuals.
        GameScene.Enter(waypoints[0]);
        GameScene.Enter(waypoints[1]);
        Assert.True(WaypointManager.Instance.VisitedAll);
        Assert.Equal(new Vector3(0.5f, 1f, 0.5f), GameObject.Find("ZoneVisuals(Clone)").transform.localScale);
        GameScene.Enter(zone);
        Engine.Frame();

        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal(GameResult.Success, game.GameResult);
        Assert.True(PlayerInput.Instance.UseRemote);
        Assert.Equal(1f, PlayerInput.Instance.Brakes);
        // Elapsed time stops at the finish, at about the 1 s run above plus a frame, and stays
        // unchanged through the animation.
        float elapsed = game.ElapsedTime;
        Assert.InRange(elapsed, 1f, 1.1f);
        // 3 s takes the success animation to the end game screen, raises GameFinished once and
        // hands input back from the remote brakes.
        Engine.Run(3f);
        Assert.Equal(GameState.EndGameScreen, game.GameState);
        Assert.Equal(elapsed, game.ElapsedTime);
        Assert.Equal(1, finished);
        Assert.False(PlayerInput.Instance.UseRemote);
        Assert.Null(GameObject.Find("ZoneVisuals(Clone)"));

        // A second load and finish raises the event again, so the once-only rule holds per load.
        game.LoadLevel();
        GameScene.DriveToFinish();
        Engine.Run(3f);
        Assert.Equal(2, finished);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnEndZoneStartsCrashHandlingThatLosesTheRound()
    {
        GameManager game = GameScene.Start();
        GameResult? finishedWith = null;
        game.GameFinished += () => finishedWith = game.GameResult;
        var endZone = new GameObject("EndZone", typeof(BoxCollider), typeof(EndGameTrigger));
        var otherZone = new GameObject("OtherEndZone", typeof(BoxCollider), typeof(EndGameTrigger));

        // A collider that is not the vehicle's is ignored; only the vehicle's entry starts crash
        // handling.
        GameScene.Enter(endZone.transform, new GameObject("Traffic", typeof(BoxCollider)).GetComponent<Collider>());
        GameScene.Enter(endZone.transform);
        // Still Playing at 2.4 s but failed by 2.6 s, so the crash fires between them; the second
        // zone, entered at 2.4 s, adds no later crash.
        Engine.Run(2.4f);
        Assert.Equal(GameState.Playing, game.GameState);
        GameScene.Enter(otherZone.transform);
        Engine.Run(0.2f);

        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal(GameResult.Failed, game.GameResult);
        // The failed animation runs about 2 s before GameFinished reports Failed, and the screen
        // then stays put.
        Engine.Run(2f);
        Assert.Equal(GameResult.Failed, finishedWith);
        Assert.Equal(GameState.EndGameScreen, game.GameState);
        Engine.Run(3f);
        Assert.Equal(GameState.EndGameScreen, game.GameState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RestartReloadsTheLevelResetsTheTriggersAndDropsAWaitingCrash()
    {
        GameManager game = GameScene.Start();
        int restarts = 0;
        game.GameRestart += () => restarts++;
        var endZone = new GameObject("EndZone", typeof(BoxCollider), typeof(EndGameTrigger));
        Vehicle firstVehicle = game.Vehicle;

        GameScene.Enter(endZone.transform);
        Engine.Run(1f);
        // A restart 1 s into the crash wait destroys the old vehicle and drops the pending crash,
        // so 2 s later the game is Playing with the clock at about 2 s.
        game.RestartLevel();
        Engine.Run(2f);

        Assert.Equal(1, restarts);
        Assert.True(firstVehicle == null);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.InRange(game.ElapsedTime, 1.9f, 2.1f);

        // The end zone works again after the restart, and a new crash ends the round within 2.6 s.
        GameScene.Enter(endZone.transform);
        Engine.Run(2.6f);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFailedEndPlaysTheEndAnimationBeforeFinishingAndARestartCancelsIt()
    {
        GameManager game = GameScene.Start();
        int finished = 0, canceled = 0;
        game.GameFinished += () => finished++;
        game.EndGameAnimation.AnimationCanceled += () => canceled++;

        game.PlayEndGameAnimation(GameResult.Failed);
        // Reaching the finish while the failed animation plays does not turn it into a success.
        GameScene.DriveToFinish();
        Assert.True(game.EndGameAnimation.IsPlaying);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Engine.Run(2.1f);
        Assert.Equal(GameState.EndGameScreen, game.GameState);
        Assert.Equal(GameResult.Failed, game.GameResult);
        Assert.Equal(1, finished);

        // The second failed animation is cut short by a restart: AnimationCanceled fires once,
        // GameFinished does not fire, and play resumes.
        game.RestartLevel();
        Engine.Frame();
        game.PlayEndGameAnimation(GameResult.Failed);
        Engine.Run(1f);
        game.RestartLevel();
        Engine.Run(2f);
        Assert.Equal(1, canceled);
        Assert.Equal(1, finished);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheWarningZoneWarnsWhenTheVehicleFirstEntersAndAgainAfterItLeftOrARestart()
    {
        GameManager game = GameScene.Start();
        var warningZone = new GameObject("WarningZone", typeof(BoxCollider), typeof(EndGameWarningTrigger)).transform;
        Collider car = game.Vehicle.GetComponent<Collider>();
        var trailer = new GameObject("Trailer", typeof(BoxCollider));
        trailer.layer = GameScene.VehicleLayer;

        // Only the vehicle's collider raises the warning.
        GameScene.Enter(warningZone, new GameObject("Traffic", typeof(BoxCollider)).GetComponent<Collider>());
        Assert.Null(MessageDisplayManager.Instance.Message);
        GameScene.Enter(warningZone);
        Assert.Equal(MiscTexts.levelEndZoneWarning, MessageDisplayManager.Instance.Message);
        Assert.Equal(MessageStyle.Warning, MessageDisplayManager.Instance.Style);
        Engine.Run(1f);
        // The trailer is on the vehicle layer. Its entry while the car is still inside does not
        // warn again, and the warning is gone 2.6 s after it appeared.
        GameScene.Enter(warningZone, trailer.GetComponent<Collider>());
        Engine.Run(1.6f);
        Assert.Null(MessageDisplayManager.Instance.Message);

        // Once both have left, the next entry warns again; a restart also re-arms the warning,
        // though the car never left.
        warningZone.SendMessage("OnTriggerExit", car);
        warningZone.SendMessage("OnTriggerExit", trailer.GetComponent<Collider>());
        GameScene.Enter(warningZone);
        Assert.NotNull(MessageDisplayManager.Instance.Message);
        Engine.Run(3f);
        game.RestartLevel();
        GameScene.Enter(warningZone);
        Assert.NotNull(MessageDisplayManager.Instance.Message);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// ElementGUID of the pickup placed in level01.
    /// </summary>
    private const string PickupGuid = "6f1c2b8e-4a53-4d7e-9a3b-2f9c1d7e5a10";

    [Fact]
    public void APickupTakenInPlayStaysTakenWhenItsLevelIsLoadedAgainAndOneNotTakenIsShown()
    {
        GameManager game = GameScene.Start();
        Func<Pickup> pickup = () => GameScene.Elements<Pickup>().Single();
        Assert.Equal(PickupGuid, pickup().ElementGUID);
        // A collider that is not the vehicle's does not collect the pickup, so after a finish and
        // a reload it is shown again.
        GameScene.Enter(pickup(), new GameObject("Traffic", typeof(BoxCollider)).GetComponent<Collider>());
        GameScene.DriveToFinish();
        Engine.Run(3f);
        game.LoadLevel();
        Engine.Frame();
        Assert.True(pickup().gameObject.activeSelf);

        // The vehicle collects it, and after a finish the taken state survives a reload.
        GameScene.Enter(pickup());
        Assert.False(pickup().gameObject.activeSelf);
        GameScene.DriveToFinish();
        Engine.Run(3f);
        game.LoadLevel();
        Engine.Frame();
        Assert.False(pickup().gameObject.activeSelf);

        // level06 uses Car6, so its prefab is registered first. Finishing writes a level06 state
        // file without the level01 pickup, because state is kept per level and mode.
        GameScene.RegisterPrefab("Vehicles/Car6/Normal/Car", GameScene.VehicleLayer, typeof(LevelElement), typeof(Vehicle));
        GameSettings.Instance.levelSettings.LevelName = "level06";
        game.LoadLevel();
        Engine.Frame();
        GameScene.DriveToFinish();
        Engine.Run(3f);
        Assert.Equal(GameState.EndGameScreen, game.GameState);
        Assert.DoesNotContain(PickupGuid, File.ReadAllText(IOUtils.DataPath + "LevelState/level06_Parking.txt"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StaticBatchingWaitsForTheLevelToLoad()
    {
        // A batching object made before any level is loaded does not combine its meshes on its
        // own, even after 0.1 s.
        Renderer obstacles = BatchedMesh(typeof(StaticBatchingAfterLevelLoadedObstacles));
        Engine.Run(0.1f);
        Assert.False(obstacles.isPartOfStaticBatch);
        Renderer[] renderers = { obstacles, BatchedMesh(typeof(StaticBatchingAfterLevelLoaded)) };
        bool[] combinedBeforeLoad = null;
        // LevelLoadingStarted fires before the level loads, so this snapshot shows whether
        // batching ran too early.
        LevelDataManager.Instance.LevelLoadingStarted += () => combinedBeforeLoad = renderers.Select(x => x.isPartOfStaticBatch).ToArray();

        GameScene.Start();
        Engine.Frame();

        Assert.Equal(new[] { false, false }, combinedBeforeLoad);
        Assert.All(renderers, x => Assert.True(x.isPartOfStaticBatch));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Puts a mesh renderer under a new object that carries the given batching component.
    /// </summary>
    private static Renderer BatchedMesh(Type batching)
    {
        var mesh = new GameObject("Mesh", typeof(MeshRenderer));
        mesh.transform.SetParent(new GameObject(batching.Name, batching).transform, false);
        return mesh.GetComponent<Renderer>();
    }

    [Fact]
    public void LevelLoaderReloadsInPlaceInTheGameSceneAndLoadsOtherScenes()
    {
        GameManager game = GameScene.Start();
        int loads = 0;
        game.LevelLoaded += () => loads++;
        Vehicle firstVehicle = game.Vehicle;
        var endZone = new GameObject("EndZone", typeof(BoxCollider), typeof(EndGameTrigger));
        // A crash is pending when the reload begins.
        GameScene.Enter(endZone.transform);
        Engine.Run(1f);
        MenuManager.Instance.OpenMenu("BackgroundMenu", false);
        MenuManager.Instance.OpenMenu("PauseMenu", true);

        // In the game scene the load happens in place some time after the call, not during it. It
        // drops the pending crash, closes every menu and places a new vehicle.
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        Assert.Equal(0, loads);
        Engine.Run(2f);

        Assert.Equal(1, loads);
        Assert.True(firstVehicle == null);
        Assert.NotNull(game.Vehicle);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.Null(MenuManager.Instance.CurrentMenu);
        Assert.All(new[] { "BackgroundMenu", "Loading", "PauseMenu" }, x => Assert.False(MenuManager.Instance.GetMenu(x).gameObject.activeSelf));
        // The end zone still ends the round after the in-place reload.
        GameScene.Enter(endZone.transform);
        Engine.Run(2.6f);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal(GameResult.Failed, game.GameResult);

        MenuManager.Instance.OpenMenu("PauseMenu", false);
        // Loading another scene shows the Loading menu at once. One frame later the menu scene is
        // current, GameManager is gone, and no menu is open or in the window cycle.
        LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
        Assert.Equal("Loading", MenuManager.Instance.CurrentMenu.name);
        Engine.Frame();

        Assert.True(UnitySceneManager.CurrentSceneEquals("menu"));
        Assert.True(GameManager.Instance == null);
        Assert.Null(MenuManager.Instance.CurrentMenu);
        Assert.Equal(0, MenuManager.Instance.WindowsInCycle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMenusLastAcrossSceneLoadsSoPausingInALaterGameSceneSavesTheLevelState()
    {
        GameScene.Start();
        LevelLoader.LoadLevel(UnitySceneManager.MenuSceneName);
        Engine.Frame();
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);
        // The menu manager built by the first Start outlasts both scene loads, so this Start
        // reuses it instead of building another.
        GameScene.Start();
        GameScene.Enter(GameScene.Elements<Pickup>().Single());

        // Opening the pause menu saves the level state, so the taken pickup's GUID appears in
        // level01's file.
        MenuManager.Instance.OpenMenu("PauseMenu", false);

        Assert.True(MenuManager.Instance.GetMenu("PauseMenu").gameObject.activeSelf);
        Assert.Contains(PickupGuid, File.ReadAllText(IOUtils.DataPath + "LevelState/level01_Parking.txt"));
        Assert.Empty(Engine.Exceptions);
    }
}
