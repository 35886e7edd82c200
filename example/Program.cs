// Plays the engine's part for one round of the game: registers the prefabs that level01 names, builds the application's
// start, selects the level and loads the game scene, builds its objects, lets the GameManager load and start the level,
// and drives the car past the waypoints into the parking zone by moving it and delivering trigger messages; it prints the
// state changes, the result with the menu that the end opened, and the analytics events.
using System;
using System.Linq;
using ParkingGame;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Waypoints;
using Settings;
using UnityEngine;

static class Program
{
    const float Speed = 10f;

    static GameManager game;
    static GameState lastState;

    static void Main()
    {
        // The prefab of the vehicle that the game config names for the level.
        GameConfigDataManager.Instance.Config.TryGetVehicleType(GameMode.Parking, "level01", out VehicleType vehicleType);
        RegisterPrefab("Vehicles/" + vehicleType + "/Normal/Car", LayerMask.NameToLayer("Vehicle"), typeof(LevelElement), typeof(Vehicle));
        RegisterPrefab("Gameplay/Waypoint", 0, typeof(Waypoint));
        RegisterPrefab("Gameplay/ParkingZone", 0, typeof(EnterZoneFinish));
        RegisterPrefab("Props/TrafficCone", 0, typeof(LevelElement));
        RegisterPrefab("Gameplay/Pickup", 0, typeof(Pickup));

        // The application's start in the menu scene: the menu manager, which lasts across scenes with the loading menu it
        // holds, and the application initialization, whose first frame starts the stats tracking.
        var menus = new GameObject("Menus", typeof(MenuManager), typeof(ApplicationInitialization));
        Menu("Loading").transform.SetParent(menus.transform, false);
        Engine.Frame();
        GameSettings.Instance.levelSettings.LevelName = "level01";
        GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
        GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
        LevelLoader.LoadLevel(UnitySceneManager.GameSceneName);

        // The game scene: its end menu and its managers.
        Menu("EndGameMenu");
        var managers = new GameObject("GameManager");
        managers.AddComponent<GameStateRecorder>();
        managers.AddComponent<EndGameAnimation>();
        managers.AddComponent<CrashHandling>();
        managers.AddComponent<WaypointManager>();
        managers.AddComponent<PlayerInput>();
        game = managers.AddComponent<GameManager>();

        game.LevelLoaded += () => Console.WriteLine("Level loaded: " + game.CurrentLevelSettings.LevelName + ", "
            + LevelElementManager.Instance.Elements.Count() + " elements");
        game.VehicleLoaded += () => Console.WriteLine("Vehicle loaded: " + GameSettings.Instance.levelSettings.VehicleType + " at "
            + game.Vehicle.transform.position);
        game.GameStarted += () => Console.WriteLine("Game started");
        game.GameFinished += () => Console.WriteLine("Game finished: " + game.GameResult);
        WaypointManager.Instance.WaypointVisited += (waypoint, inOrder) => Console.WriteLine("Waypoint visited at "
            + waypoint.transform.position + (inOrder ? "" : " (out of order)"));

        while (!game.IsGameStarted)
        {
            Step();
        }
        Collider car = game.Vehicle.GetComponent<Collider>();
        foreach (LevelElement target in LevelElementManager.Instance.Elements.Where(x => x is Waypoint || x is EnterZoneFinish).ToList())
        {
            DriveTo(target.transform.position);
            target.SendMessage("OnTriggerEnter", car);
        }
        while (game.GameState != GameState.EndGameScreen && Time.time < 60f)
        {
            Step();
        }
        Console.WriteLine("Result: " + game.GameResult + ", elapsed time " + game.ElapsedTime.ToString("0.00") + " s, menu "
            + MenuManager.Instance.CurrentMenu.name);
        foreach (var logged in PluginManager.LoggedEvents)
        {
            Console.WriteLine("Analytics event: " + logged.Key + (logged.Value == null ? "" : " " + string.Join(", ", logged.Value)));
        }
    }

    static GameObject Menu(string name)
    {
        var window = new GameObject(name, typeof(MenuWindow));
        window.SetActive(false);
        return window;
    }

    /// <summary>
    /// A prefab built inactive from the real components, with a trigger box, registered where the level loader looks.
    /// </summary>
    static void RegisterPrefab(string elementPath, int layer, params Type[] components)
    {
        var prefab = new GameObject(elementPath.Substring(elementPath.LastIndexOf('/') + 1));
        prefab.SetActive(false);
        prefab.layer = layer;
        prefab.AddComponent<BoxCollider>().isTrigger = true;
        foreach (Type component in components)
        {
            prefab.AddComponent(component);
        }
        Engine.RegisterAsset(LevelDataManager.elementsResourcePath + elementPath, prefab);
    }

    static void DriveTo(Vector3 target)
    {
        Transform car = game.Vehicle.transform;
        while (car.position != target)
        {
            car.position = Vector3.MoveTowards(car.position, target, Speed * (1f / 60f));
            Step();
        }
    }

    /// <summary>
    /// Runs one frame and prints the game state when it has changed.
    /// </summary>
    static void Step()
    {
        Engine.Frame();
        if (game.GameState != lastState)
        {
            lastState = game.GameState;
            Console.WriteLine("[" + Time.time.ToString("0.00") + " s] Game state: " + lastState);
        }
    }
}
