/*
 * Tests the ghost feature across whole levels. Each test builds the car and ghost prefabs,
 * registers a level that holds the car and the chosen gameplay elements, then advances frames with
 * Engine.Run or Engine.Frame and checks positions, states and saved files. The constructor points
 * Application.persistentDataPath at a new folder named by a fresh Guid, and Dispose deletes it, so
 * a ghost saved by one test is not found by another. Saved ghosts are read and written at
 * SavedGhostPath with the same Serializer the level data uses. Start has to come before anything
 * that reads GameManager or GhostManager, since its two frames load and start the level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyroRex;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using Settings;
using UnityEngine;
using Xunit;

public class GhostTests : IDisposable
{
    const string LevelName = "ghost01";
    /// <summary>
    /// File name under which the tests expect the Normal Parking ghost of Car0 on this level to be
    /// saved and looked up, both on disk and as a resource.
    /// </summary>
    const string GhostName = "ghost_Normal_Parking_Car0_" + LevelName;
    /// <summary>
    /// Where the level data puts the car; the first test expects the ghost at this spot in the
    /// GhostLoaded event when the manager's own flags load it.
    /// </summary>
    static readonly Vector3 VehicleStart = new Vector3(2f, 0f, 3f);

    public GhostTests()
    {
        GameScene.Reset();
        // A new folder for each test, so files saved earlier never reach this test; Dispose
        // removes it again.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ParkingGameTests", Guid.NewGuid().ToString());
    }

    public void Dispose()
    {
        GameScene.Reset();
        if (Directory.Exists(Application.persistentDataPath))
        {
            // Recursive delete, so the Ghosts subfolder and any saved files go with it.
            Directory.Delete(Application.persistentDataPath, true);
        }
    }

    static string SavedGhostPath
    {
        // Where the recorder's Save is expected to write, and where SaveGhost puts a ghost for
        // playback from disk.
        get { return Application.persistentDataPath + "/Ghosts/" + GhostName + ".bin"; }
    }

    /// <summary>
    /// The game scene's objects with the ghost manager (set up before the first frame), the level's prefabs (a car with
    /// four wheels and a collider two levels down, the ghost car with its player under the root, the ghost and follow
    /// elements) and the level made of the car and the given elements; runs the first frame, which loads the level, and the
    /// second, which starts it.
    /// </summary>
    static GameManager Start(Action<GhostManager> setup, params (string path, Dictionary<object, object> parameters)[] elements)
    {
        // Built inactive so the prefab's own components never run Awake or Update in the scene.
        var car = Inactive("Car0", typeof(LevelElement), typeof(Vehicle), typeof(Axles));
        // Each wheel gets a child "Mesh"; GetComponentInParent on that child returns the Wheel of
        // its parent, giving wheels 0 to 3 in order. Mesh() reads child 0 of a wheel to get back
        // to this object.
        Wheel[] wheels = Enumerable.Range(0, 4).Select(i => Child(Child(car, "Wheel" + i, typeof(Wheel)), "Mesh").GetComponentInParent<Wheel>()).ToArray();
        car.GetComponent<Axles>().frontAxle = new Axle { leftWheel = wheels[0], rightWheel = wheels[1] };
        // Wheels 0 and 1 form the front axle and 2 and 3 the rear, so Mesh(vehicle, 2) is the rear
        // left wheel.
        car.GetComponent<Axles>().rearAxle = new Axle { leftWheel = wheels[2], rightWheel = wheels[3] };
        // Collider two levels below the root, on the vehicle layer; the trigger test enters with
        // the copy of this collider.
        Child(Child(car, "Body"), "Collider", typeof(BoxCollider)).layer = GameScene.VehicleLayer;
        // Registered under the same element path that SetLevel writes into the level, so loading
        // the level places this car.
        Engine.RegisterAsset(LevelDataManager.elementsResourcePath + "Vehicles/Car0/Normal/Car", car);

        var ghost = Inactive("Ghost_Car0");
        // Far off at z = -50, so a test can tell the prefab's own position from one the ghost
        // manager sets.
        ghost.transform.position = new Vector3(0f, 0f, -50f);
        var player = Child(ghost, "Body").AddComponent<GhostPlayer>();
        player.bodyTrans = player.transform;
        // Wheel transforms Wheel0 to Wheel3 sit under Body, next to the body transform the player
        // moves.
        player.wheelsTrans = Enumerable.Range(0, 4).Select(i => Child(player.gameObject, "Wheel" + i).transform).ToArray();
        Engine.RegisterAsset("Ghosts/Ghost_Car0", ghost);
        // Scene prefabs for the element paths used by GhostElement, the trigger test and
        // FollowElement.
        GameScene.RegisterPrefab("Gameplay/Ghost", 0, typeof(GhostLevelElement));
        GameScene.RegisterPrefab("Gameplay/GhostTrigger", 0, typeof(GhostTrigger));
        GameScene.RegisterPrefab("Gameplay/FollowFinish", 0, typeof(FollowVehicleFinish));
        // The level asset has to be registered before the first frame, which reads it.
        SetLevel(elements);

        new GameObject("Menus", typeof(MenuManager));
        var managers = new GameObject("GameManager", typeof(EndGameAnimation), typeof(CrashHandling), typeof(MessageDisplayManager),
            typeof(FollowIndicator));
        GameManager game = managers.AddComponent<GameManager>();
        // setup runs on the GhostManager before any frame, so flags such as recordOnStart or
        // ghostSpeed are already set when the level starts.
        setup(managers.AddComponent<GhostManager>());
        GameLevelSettings level = GameSettings.Instance.levelSettings;
        level.LevelName = LevelName;
        level.GameMode = GameMode.Parking;
        level.GameDifficulty = GameDifficulty.Normal;
        Engine.Frame();
        Engine.Frame();
        return game;
    }

    static GameObject Inactive(string name, params Type[] components)
    {
        // Returns an inactive object carrying the given components, used for prefabs.
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        foreach (Type component in components)
        {
            prefab.AddComponent(component);
        }
        return prefab;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        // worldPositionStays false keeps the child's zero local position, so it sits at the
        // parent's origin.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static void SetLevel(params (string path, Dictionary<object, object> parameters)[] elements)
    {
        // Replaces the registered level; tests call it again before LoadLevel or RestartLevel to
        // change the elements. The car is always included at VehicleStart.
        var data = new LevelData { Settings = new LevelSettings { LevelName = LevelName }, Elements = new Dictionary<string, List<LevelElementSerializable>>() };
        data.Elements["Vehicles/Car0/Normal/Car"] = new List<LevelElementSerializable> { new LevelElementSerializable() };
        data.Elements["Vehicles/Car0/Normal/Car"][0].TransformValue.Position = VehicleStart;
        foreach (var element in elements)
        {
            // One element per path: a path given twice overwrites the earlier entry through the
            // dictionary indexer.
            data.Elements[element.path] = new List<LevelElementSerializable> { new LevelElementSerializable { ElementParameters = element.parameters } };
        }
        // The bytes are turned into UTF-8 text because the level is held as a TextAsset.
        Engine.RegisterAsset("Levels/Parking/" + LevelName, new TextAsset(Encoding.UTF8.GetString(Serializer.Serialize(data))));
    }

    static (string, Dictionary<object, object>) GhostElement(bool record, bool fromResources, float delayStart = 0f)
    {
        // Ghost element parameters: an empty asset name, whether to record, whether to load from
        // resources (the tests that pass false use the file from SaveGhost), and the delay before
        // playback.
        return ("Gameplay/Ghost", new Dictionary<object, object> { { "ghostAssetToLoad", "" }, { "recordGhostData", record },
            { "loadGhostFileFromResources", fromResources }, { "delayStart", delayStart } });
    }

    /// <summary>
    /// A recording of the body along z, one frame per (time, z) pair.
    /// </summary>
    static GhostRecordsTable Table(params float[] timesAndZ)
    {
        // Pair i gives frame time timesAndZ[2i] and z timesAndZ[2i + 1]; Table(0, 0, 1, 10, 2, 30)
        // gives frames at z 0, 10 and 30 for times 0, 1 and 2. A trailing odd value is dropped by
        // the integer division, and every rotation is identity.
        GhostRecord[] frames = Enumerable.Range(0, timesAndZ.Length / 2).Select(i => new GhostRecord(new Vector3(0f, 0f, timesAndZ[2 * i + 1]),
            Quaternion.identity, Quaternion.identity, Quaternion.identity, timesAndZ[2 * i])).ToArray();
        // The total time is the time of the last pair, 2 in the example above; fewer than two
        // values make the index -2 throw.
        return new GhostRecordsTable(frames.Length, frames, timesAndZ[timesAndZ.Length - 2]);
    }

    static void SaveGhost(GhostRecordsTable table)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SavedGhostPath));
        File.WriteAllBytes(SavedGhostPath, Serializer.Serialize(table));
    }

    static GhostRecordsTable LoadSavedGhost()
    {
        return Serializer.Deserialize<GhostRecordsTable>(File.ReadAllBytes(SavedGhostPath));
    }

    static Transform Mesh(Vehicle vehicle, int wheel)
    {
        // Child 0 of a wheel is the "Mesh" object created in Start.
        return vehicle.GetComponent<Axles>().allWheels[wheel].transform.GetChild(0);
    }

    [Fact]
    public void LoadingTheVehiclePlacesTheGhostWithItsDataAndAttachesARecorderWhenAsked()
    {
        // Ghost data as a resource, two frames starting at z = 7, for the element that loads from
        // resources.
        Engine.RegisterAsset("Ghosts/GhostsFiles/" + GhostName, new TextAsset(Encoding.UTF8.GetString(Serializer.Serialize(Table(0f, 7f, 1f, 9f)))));
        var placedAt = new List<Vector3>();
        GhostManager ghosts = null;
        // The handler records where the ghost car stands at the moment each GhostLoaded event
        // fires.
        GameManager game = Start(x => (ghosts = x).GhostLoaded += () => placedAt.Add(ghosts.ghostCar.transform.position), GhostElement(false, true));

        Assert.True(ghosts.IsLoaded);
        // Once loaded, the ghost sits at the first record's z.
        Assert.Equal(new Vector3(0f, 0f, 7f), ghosts.ghostCar.transform.position);
        // No recorder is attached while the element's record flag is false.
        Assert.Null(game.Vehicle.GetComponent<GhostRecorder>());

        // Loading again with recording on must still leave a single ghost player and a single
        // ghost clone.
        SetLevel(GhostElement(true, true));
        game.LoadLevel();
        Engine.Frame();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GhostPlayer>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameObject>(), x => x.name == "Ghost_Car0(Clone)");
        Assert.Equal(GhostRecorder.State.idle, game.Vehicle.GetComponent<GhostRecorder>().state);

        // A level without a ghost element; the manager's own flags now load the ghost and start
        // recording.
        SetLevel();
        ghosts.loadGhostAssetOnStart = ghosts.recordOnStart = true;
        game.LoadLevel();
        Engine.Frame();
        // Three events so far: the two element loads saw the ghost still at the prefab's z = -50,
        // the flag load saw it at the car's start, and only afterwards is it moved to the first
        // record.
        Assert.Equal(new[] { new Vector3(0f, 0f, -50f), new Vector3(0f, 0f, -50f), VehicleStart }, placedAt);
        Assert.Equal(new Vector3(0f, 0f, 7f), ghosts.ghostCar.transform.position);
        Assert.Equal(GhostRecorder.State.record, game.Vehicle.GetComponent<GhostRecorder>().state);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Moves the car along z at 10 m/s of game time, as the physics would.
    /// </summary>
    class Drive : MonoBehaviour
    {
        void Update()
        {
            // z = 10 × elapsed game time, so every recorded frame should hold z = 10 × its frame
            // time.
            transform.position = new Vector3(0f, 0f, 10f * GameManager.Instance.ElapsedTime);
        }
    }

    [Fact]
    public void ARecordingSamplesTheRunEveryTenthOfASecondAndIsSavedUnderTheLevelsName()
    {
        GameManager game = Start(x => x.recordOnStart = true);
        game.Vehicle.gameObject.AddComponent<Drive>();
        // Wheel 0 is steered 20° about y and wheel 2 pitched 40° about x, to check where the
        // recording stores each wheel's rotation.
        Mesh(game.Vehicle, 0).localRotation = Quaternion.Euler(0f, 20f, 0f);
        Mesh(game.Vehicle, 2).localRotation = Quaternion.Euler(40f, 0f, 0f);
        // One second of game time in frames of 0.02 s.
        Engine.Run(1f, 0.02f);
        game.Vehicle.GetComponent<GhostRecorder>().Save();

        GhostRecordsTable table = LoadSavedGhost();
        // One second sampled every 0.1 s gives about ten records; the range leaves room for the
        // first and the closing record.
        Assert.InRange(table.Count, 9, 12);
        Assert.Equal(game.ElapsedTime, table.Time);
        Assert.Equal(game.ElapsedTime, table.Data.Last().FrameTime);
        // Gaps between consecutive records, leaving out the last gap, which ends at the save time
        // instead of at a sample.
        Assert.All(table.Data.Skip(1).Take(table.Count - 2).Zip(table.Data.Take(table.Count - 2), (x, y) => x.FrameTime - y.FrameTime),
            gap => Assert.InRange(gap, 0.099f, 0.121f));
        Assert.All(table.Data, x => Assert.Equal(10f * x.FrameTime, x.BodyPosition_z, 3));
        Assert.Equal(Quaternion.Euler(0f, 20f, 0f).y, table.Data[0].WheelsRotations_y[0], 5);
        // The x part of wheel 2's rotation is expected at index 1 of WheelsRotations_x.
        Assert.Equal(Quaternion.Euler(40f, 0f, 0f).x, table.Data[0].WheelsRotations_x[1], 5);
        Assert.Equal(GhostRecorder.State.end_record, game.Vehicle.GetComponent<GhostRecorder>().state);

        // A recording started again, after a save and after a cancel, holds only its own run.
        GhostRecorder recorder = game.Vehicle.GetComponent<GhostRecorder>();
        // Cancel first, then Save, so the saved file comes from the second run only.
        foreach (Action stop in new Action[] { recorder.Cancel, recorder.Save })
        {
            recorder.Record();
            Engine.Run(0.5f, 0.02f);
            stop();
        }
        // A half-second run at 0.1 s gives about five records.
        Assert.InRange(LoadSavedGhost().Count, 4, 7);
        // The first run ended near 1 s and the cancelled run added about 0.5 s, so a first frame
        // past 1.4 s shows that game time keeps running and that nothing from the earlier runs was
        // kept.
        Assert.True(LoadSavedGhost().Data[0].FrameTime > 1.4f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AtTheEndOfTheGameTheRunIsKeptWhenItBeatsTheBestTimeOrThereIsNone()
    {
        GameManager game = Start(x => x.recordOnStart = x.saveOnGameFinish = true);
        float? savedTime = null;
        // Each run is (seconds played, result, saved time expected afterwards): the failed 1.5 s
        // run is kept because no best time exists yet, 1 s beats it, 2 s does not, the failed 0.5
        // s run is ignored although faster, and 0.7 s beats 1 s.
        foreach (var run in new[] { (1.5f, GameResult.Failed, 1.5f), (1f, GameResult.Success, 1f), (2f, GameResult.Success, 1f),
            (0.5f, GameResult.Failed, 1f), (0.7f, GameResult.Success, 0.7f) })
        {
            if (savedTime != null)
            {
                // The first run needs no restart, since Start already began the level.
                game.RestartLevel();
                Engine.Frame();
            }
            Engine.Run(run.Item1);
            game.PlayEndGameAnimation(run.Item2);
            // Lets the end game run its course before the saved file is read.
            Engine.Run(2.1f);
            savedTime = LoadSavedGhost().Time;
            Assert.Equal(run.Item3, savedTime.Value, 0.05f);
        }
        // The best time kept by the score manager matches the last kept ghost.
        Assert.Equal(0.7f, LevelScoreDataManager.Instance.LoadLevelScore(GameMode.Parking, GameDifficulty.Normal, VehicleType.Car0, LevelName).TimeBest, 0.05f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASavedGhostPlaysInStepWithTheGameTimeAndTellsWhenItEnds()
    {
        // z goes from 0 to 10 over the first second and from 10 to 30 over the second.
        SaveGhost(Table(0f, 0f, 1f, 10f, 2f, 30f));
        int ended = 0;
        GameManager game = Start(x => x.playOnStart = false, GhostElement(false, false, 0.5f));
        GhostPlayer ghost = GhostManager.Instance.ghostCar;
        ghost.PlaybackEnded += () => ended++;

        Engine.Run(0.4f, 0.05f);
        // After 0.4 s the 0.5 s delay has not passed, so the ghost is still idle at the origin.
        Assert.Equal(GhostPlayer.State.idle, ghost.state);
        Assert.Equal(Vector3.zero, ghost.transform.position);
        Engine.Run(0.55f, 0.05f);
        Assert.Equal(GhostPlayer.State.play, ghost.state);
        // At game time t the ghost is at z = 10t, so playback reads the recording at the game's
        // elapsed time and not at the time since the delay ended.
        Assert.Equal(10f * game.ElapsedTime, ghost.transform.position.z, 3);
        Engine.Run(0.5f, 0.05f);
        // In the second second the position is interpolated between records: z = 10 + 20(t − 1).
        Assert.Equal(10f + 20f * (game.ElapsedTime - 1f), ghost.transform.position.z, 3);
        Assert.Equal(0, ended);

        // Past the last record at 2 s the ghost stops at z = 30 and reports the end once.
        Engine.Run(1f, 0.05f);
        Assert.Equal(1, ended);
        Assert.Equal(GhostPlayer.State.finish, ghost.state);
        Assert.Equal(30f, ghost.transform.position.z);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGhostPlaysAtTheManagersGhostSpeed()
    {
        SaveGhost(Table(0f, 0f, 4f, 40f));
        GameManager game = Start(x => { x.playOnStart = true; x.ghostSpeed = 2f; }, GhostElement(false, false));
        Engine.Run(1f, 0.05f);
        // With ghostSpeed 2 the recording is read at twice the game time: z = 10 × 2t.
        Assert.Equal(20f * game.ElapsedTime, GhostManager.Instance.ghostCar.transform.position.z, 3);
        // The recording ends at 4 s, reached at 2 s of game time, so 2.1 s of game time is enough
        // to finish it.
        Engine.Run(1.1f, 0.05f);
        Assert.Equal(GhostPlayer.State.finish, GhostManager.Instance.ghostCar.state);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGhostTriggerStartsAWaitingGhostWhenThePlayersVehicleEntersIt()
    {
        SaveGhost(Table(0f, 0f, 5f, 50f));
        // No playOnStart, so the ghost waits for the trigger.
        GameManager game = Start(x => { }, GhostElement(false, false), ("Gameplay/GhostTrigger", new Dictionary<object, object>()));
        GhostTrigger trigger = GameScene.Elements<GhostTrigger>().Single();
        GhostPlayer ghost = GhostManager.Instance.ghostCar;
        // A collider on the vehicle layer and one without it; neither belongs to the player's car
        // and neither should start the ghost.
        GameObject trailer = Child(Child(new GameObject("Trailer"), "Body"), "Collider", typeof(BoxCollider));
        trailer.layer = GameScene.VehicleLayer;
        GameObject traffic = Child(Child(new GameObject("Traffic"), "Body"), "Collider", typeof(BoxCollider));

        GameScene.Enter(trigger, trailer.GetComponent<Collider>());
        GameScene.Enter(trigger, traffic.GetComponent<Collider>());
        Engine.Run(1f);
        Assert.Equal(GhostPlayer.State.idle, ghost.state);

        GameScene.Enter(trigger, game.Vehicle.GetComponentInChildren<Collider>());
        Engine.Run(0.1f);
        Assert.Equal(GhostPlayer.State.play, ghost.state);
        // Started by the car, playback still runs at z = 10 × elapsed game time.
        Assert.Equal(10f * game.ElapsedTime, ghost.transform.position.z, 3);

        GhostLevelElement element = GameScene.Elements<GhostLevelElement>().Single();
        // The element keeps the parameters it was loaded with.
        Assert.Equal(GhostElement(false, false).Item2, element.ElementSerializable.ElementParameters);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ServerConnectPostsAFormToTheGivenAddressAndTellsWhetherTheServerTookIt()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped so HttpListener can take
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/upload/";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        string received = null;
        // Background server: it answers the first request with 200 and "stored" and the second
        // with 500 and "full", keeping the last request body in received.
        Task.Run(async () =>
        {
            foreach (int status in new[] { 200, 500 })
            {
                HttpListenerContext context = await server.GetContextAsync();
                received = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(status == 200 ? "stored" : "full"));
                context.Response.Close();
            }
        });
        new GameObject("ServerConnect", typeof(ServerConnect));
        var results = new List<string>();
        Action<string> uploaded = x => results.Add("uploaded " + x);
        Action<string> failed = x => results.Add("failed " + x);
        ServerConnect.DataUploaded += uploaded;
        ServerConnect.FailedWhenConnectingWithServer += failed;
        try
        {
            var form = new WWWForm();
            form.AddField("action", "level upload");
            form.AddBinaryData("file", Encoding.UTF8.GetBytes("ghost-bytes"), "ghost.bin", "application/bin");
            ServerConnect.UploadData(form, url);
            // Frames are needed for ServerConnect's request to progress and for its events to
            // fire.
            RunUntil(() => results.Count == 1);
            Assert.Contains("level upload", received);
            Assert.Contains("ghost-bytes", received);

            ServerConnect.UploadData(form, url);
            RunUntil(() => results.Count == 2);
            // Success reports the response text, and failure reports the status line.
            Assert.Equal(new[] { "uploaded stored", "failed 500 Internal Server Error" }, results);

            // A ghost file that cannot be read is told as a failure, with nothing uploaded.
            ServerConnect.UploadFile(Application.persistentDataPath + "/Ghosts/", GhostName, ".bin", "application/bin");
            RunUntil(() => results.Count == 3);
            Assert.StartsWith("failed ", results[2]);
            Assert.Contains(GhostName, results[2]);
        }
        finally
        {
            // The events are static, so the handlers are removed whatever the outcome.
            ServerConnect.DataUploaded -= uploaded;
            ServerConnect.FailedWhenConnectingWithServer -= failed;
            server.Close();
        }
        Assert.Empty(Engine.Exceptions);
    }

    static void RunUntil(Func<bool> done)
    {
        // At most 1000 frames with 10 ms pauses, about 10 s; on timeout it returns quietly and the
        // next assertion fails.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
    }

    static (string, Dictionary<object, object>) FollowElement(FollowVehicleFinish.GameFinishType finishType)
    {
        // Distance bands in metres at 5, 10, 20 and 30; the tests place the car at 4, 8, 12, 18,
        // 26 and 31 m behind the ghost to land in each band, and 1 s is the warning timer.
        return ("Gameplay/FollowFinish", new Dictionary<object, object> { { "trafficGroupID", 1 }, { "minDistance", 5f },
            { "minDistanceWarning", 10f }, { "maxDistanceWarning", 20f }, { "maxDistance", 30f }, { "lostVisibilityTimer", 10f },
            { "warningZoneTimer", 1f }, { "gameFinishType", finishType } });
    }

    /// <summary>
    /// Places the player's car the given distance behind the ghost, which waits at z = 30, and runs the given seconds.
    /// </summary>
    static void FollowAt(float distance, float seconds)
    {
        // The ghost's recording holds z = 30 throughout, so the car stands distance metres behind
        // it.
        GameManager.Instance.Vehicle.transform.position = new Vector3(0f, 0f, 30f - distance);
        Engine.Run(seconds);
    }

    [Fact]
    public void FollowingTheGhostInRangeUntilItStopsWinsAndAWarningGivesTimeToComeBack()
    {
        // The ghost stays at z = 30 and its playback ends at 3 s.
        SaveGhost(Table(0f, 30f, 3f, 30f));
        GameManager game = Start(x => x.playOnStart = true, GhostElement(false, false),
            FollowElement(FollowVehicleFinish.GameFinishType.WaitWhenOutOfBounds));
        GameResult? result = null;
        game.GameFinished += () => result = game.GameResult;
        GhostPlayer ghost = GhostManager.Instance.ghostCar;

        // 12 m lies between 10 and 20, the right distance.
        FollowAt(12f, 0.5f);
        Assert.True(FollowIndicator.Instance.IsEnabled);
        Assert.Equal(FollowIndicator.DistanceBracket.JustRight, FollowIndicator.Instance.distance);
        Assert.Same(ghost.transform, FollowIndicator.Instance.carIndicator.worldTarget);
        Assert.Equal(Radar3DObjectType.TARGET, ghost.GetComponent<MRObjectDetectedOnRadar>().objectType);
        // 8 m lies between 5 and 10, the too-close warning band.
        FollowAt(8f, 0.8f);
        Assert.Equal(FollowIndicator.DistanceBracket.TooClose, FollowIndicator.Instance.distance);
        Assert.Equal("You're getting too close", MessageDisplayManager.Instance.Message);
        // At 18 m until the ghost stops (0.5 + 0.8 + 2 = 3.3 s, past its 3 s), the run succeeds.
        FollowAt(18f, 2f);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal(GameResult.Success, game.GameResult);
        // GameFinished fires only after the end game animation.
        Engine.Run(2f);
        Assert.Equal(GameResult.Success, result);

        game.RestartLevel();
        Engine.Frame();
        // 26 m for 0.8 s is a too-far warning, still within the 1 s warning timer.
        FollowAt(26f, 0.8f);
        Assert.Equal("You're getting too far", MessageDisplayManager.Instance.Message);
        Assert.Equal(GameState.Playing, game.GameState);
        // Another 0.3 s brings the total to 1.1 s, past the timer, so the run fails.
        FollowAt(26f, 0.3f);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal(GameResult.Failed, game.GameResult);
        Assert.Equal("You got too far!", MessageDisplayManager.Instance.Message);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OutOfRangeFailsAtOnceWhenTheLevelSaysSoAndBeingOutOfRangeWhenTheGhostStopsFails()
    {
        SaveGhost(Table(0f, 30f, 2f, 30f));
        GameManager game = Start(x => x.playOnStart = true, GhostElement(false, false),
            FollowElement(FollowVehicleFinish.GameFinishType.EndWhenOutOfBounds));
        // With EndWhenOutOfBounds, 4 m is under minDistance 5 and fails at once.
        FollowAt(15f, 0.5f);
        FollowAt(4f, 0.1f);
        Assert.Equal(GameResult.Failed, game.GameResult);
        Assert.Equal("Too close, they spotted you!", MessageDisplayManager.Instance.Message);

        Engine.Run(2f);
        game.RestartLevel();
        Engine.Frame();
        // 31 m is past maxDistance 30.
        FollowAt(31f, 0.1f);
        Assert.Equal(GameState.EndGameAnimation, game.GameState);
        Assert.Equal("Too far. They got away!!!", MessageDisplayManager.Instance.Message);

        Engine.Run(2f);
        // Back to waiting mode, with a ghost whose playback ends at 2 s.
        SetLevel(GhostElement(false, false), FollowElement(FollowVehicleFinish.GameFinishType.WaitWhenOutOfBounds));
        game.RestartLevel();
        Engine.Frame();
        // 1.5 s at 15 m, then 0.6 s at 9 m: the ghost stops at 2 s with the car in the warning
        // band and the 1 s timer not yet run out, so the stop causes the failure.
        FollowAt(15f, 1.5f);
        FollowAt(9f, 0.6f);
        Assert.Equal(GameResult.Failed, game.GameResult);
        Assert.Equal("Too close, they spotted you!", MessageDisplayManager.Instance.Message);
        Assert.Empty(Engine.Exceptions);
    }
}
