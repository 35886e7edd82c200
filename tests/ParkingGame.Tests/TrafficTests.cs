/*
 * Tests for the traffic-light crossing and traffic cars, each driven frame by frame through the
 * Engine test host on a freshly reset GameScene. StartTraffic builds a recorded game, a
 * TrafficManager and a TrafficCrossing with one TrafficLineGroup per CrossroadSide. Each lane is
 * registered both with the manager and as one of the crossing's incoming groups. The Car and
 * Arrive helpers put cars on those lanes and ask the crossing whether they may enter. The tests
 * check the light cycle against elapsed game time, admission and queuing by light and turn
 * direction, and that rewinding the GameStateRecorder restores car and crossing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameStateRecording;
using ParkingGame.Gameplay;
using ParkingGame.Traffic_v2;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;
using Turn = ParkingGame.Traffic_v2.Direction;

/// <summary>
/// xUnit creates a new instance for every test, so the fields below hold only what StartTraffic
/// built for that test. The constructor and Dispose reset the shared GameScene so objects and
/// singletons do not carry over between tests.
/// </summary>
public class TrafficTests : IDisposable
{
    private GameStateRecorder recorder;
    private TrafficManager manager;
    private TrafficCrossing crossing;
    /// <summary>
    /// Maps each side to the lane StartTraffic created for it; Car and Arrive look lanes up here,
    /// so both need StartTraffic to have run first.
    /// </summary>
    private readonly Dictionary<CrossroadSide, TrafficLineGroup> lanes = new Dictionary<CrossroadSide, TrafficLineGroup>();

    public TrafficTests()
    {
        GameScene.Reset();
    }

    public void Dispose()
    {
        GameScene.Reset();
    }

    /// <summary>
    /// The recorded game with a traffic manager (12 s green, 3 s yellow, 5 s red and yellow) and a
    /// crossing at the vehicle, one lane coming in on each side, lamps on the bottom and right sides.
    /// </summary>
    private void StartTraffic()
    {
        recorder = RecordingTests.StartRecordedGame();
        manager = new GameObject("Traffic").AddComponent<TrafficManager>();
        var go = new GameObject("Crossing");
        // The crossing object stays inactive while lanes and lamps are wired, so its Unity startup
        // callbacks run only after everything below is assigned.
        go.SetActive(false);
        crossing = go.AddComponent<TrafficCrossing>();
        foreach (CrossroadSide side in Enum.GetValues(typeof(CrossroadSide)))
        {
            var lane = new GameObject(side + "Lane").AddComponent<TrafficLineGroup>();
            lane.incomingSide = side;
            manager.trafficGroups.Add(lane);
            // The same lane goes into manager.trafficGroups and into the crossing's list for its
            // side, so a route's groupId (an index into trafficGroups) and the crossing refer to
            // one object.
            crossing.IncommingGroups(side).Add(lane);
            lanes[side] = lane;
        }
        // Only the bottom and right sides get lamps, one per axis, which is what the tests read.
        crossing.bottomLights = Lamps();
        crossing.rightLights = Lamps();
        go.SetActive(true);
        // One 0.1 s frame lets the manager and crossing start and show their first light state
        // before a test inspects them.
        Engine.Frame(0.1f);
    }

    /// <summary>
    /// The children are created in GREEN, ORANGE, RED order, each with a MeshRenderer; Shown relies
    /// on that order and on the first letters.
    /// </summary>
    private static Transform Lamps()
    {
        var lamps = new GameObject("Lamps").transform;
        foreach (string name in new[] { "GREEN", "ORANGE", "RED" })
        {
            new GameObject(name, typeof(MeshRenderer)).transform.SetParent(lamps, false);
        }
        return lamps;
    }

    /// <summary>
    /// Lit lamps are encoded as the first letters of enabled renderers in child order, so red plus
    /// orange reads "OR" and no lamp lit gives an empty string; passing true includes inactive
    /// children.
    /// </summary>
    private static string Shown(Transform lamps)
    {
        return string.Concat(lamps.GetComponentsInChildren<Renderer>(true).Where(x => x.enabled).Select(x => x.name[0]));
    }

    /// <summary>
    /// The car starts on the lane for from: its first route point carries that lane's index in
    /// manager.trafficGroups, and its route wrapper holds the lane and points at the test crossing.
    /// With recorded set, a TrafficCarStateRecorder is added so the recorder can snapshot and
    /// restore the car.
    /// </summary>
    private TrafficCarBehaviour Car(CrossroadSide from, Turn turn, bool recorded = false)
    {
        var go = new GameObject(from + "Car" + turn, typeof(TrafficCarBehaviour));
        if (recorded)
        {
            go.AddComponent<TrafficCarStateRecorder>();
        }
        var car = go.GetComponent<TrafficCarBehaviour>();
        car.CarTurnDirection = turn;
        car.Route.Add(new TrafficPointData { groupId = manager.trafficGroups.IndexOf(lanes[from]) });
        car.RouteWrapper.groups.Add(lanes[from]);
        car.RouteWrapper.lastCrossing = crossing;
        return car;
    }

    /// <summary>
    /// True is read as admitted (the car is then OnCrossroad) and false as queued or yielding; the
    /// tests check which through the car's flags.
    /// </summary>
    private bool Arrive(TrafficCarBehaviour car, CrossroadSide from)
    {
        return crossing.IsCrossroadFree(lanes[from], car);
    }

    [Fact]
    public void TheLightsCycleByTheGameTimeServingTheTwoAxesInTurn()
    {
        StartTraffic();
        var bottom = new List<KeyValuePair<string, float>>();
        var right = new List<string>();
        // Samples both lamp sets every 0.1 s for 45 s of game time and records each change; bottom
        // also keeps the time of each change so phase lengths can be measured.
        while (GameManager.Instance.ElapsedTime < 45f)
        {
            string shown = Shown(crossing.bottomLights);
            if (bottom.Count == 0 || bottom[bottom.Count - 1].Key != shown)
            {
                bottom.Add(new KeyValuePair<string, float>(shown, GameManager.Instance.ElapsedTime));
            }
            if (right.Count == 0 || right[right.Count - 1] != Shown(crossing.rightLights))
            {
                right.Add(Shown(crossing.rightLights));
            }
            Engine.Frame(0.1f);
        }

        // Bottom runs green, orange, red, red+orange, green while right runs the opposite phase.
        // Orange lasts 3 s. Bottom stays red for 20 s, which is right's 5 s red+orange, 12 s green
        // and 3 s orange. Bottom's red+orange lasts 5 s. Precision 0 absorbs the 0.1 s sampling
        // step.
        Assert.Equal(new[] { "G", "O", "R", "OR", "G" }, bottom.Select(x => x.Key));
        Assert.Equal(new[] { "R", "OR", "G", "O", "R" }, right);
        Assert.Equal(3f, bottom[2].Value - bottom[1].Value, 0);
        Assert.Equal(20f, bottom[3].Value - bottom[2].Value, 0);
        Assert.Equal(5f, bottom[4].Value - bottom[3].Value, 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACarIsAdmittedOnGreenQueuedOnRedAndReleasedWhenItsSideTurnsGreen()
    {
        StartTraffic();
        TrafficCarBehaviour fromBottom = Car(CrossroadSide.Bottom, Turn.Straight);
        TrafficCarBehaviour fromRight = Car(CrossroadSide.Right, Turn.Straight);
        var strayLane = new GameObject("StrayLane").AddComponent<TrafficLineGroup>();

        // A lane that is not among the crossing's incoming groups is refused without queuing the
        // car.
        Assert.False(crossing.IsCrossroadFree(strayLane, fromBottom));
        Assert.False(fromBottom.WaitingOnCrossroad);
        // Bottom starts on green, as the cycle test shows, so the bottom car enters at once and
        // the right car, facing red, is queued.
        Assert.True(Arrive(fromBottom, CrossroadSide.Bottom));
        Assert.True(fromBottom.OnCrossroad);
        Assert.False(Arrive(fromRight, CrossroadSide.Right));
        Assert.True(fromRight.WaitingOnCrossroad);

        // The bottom car leaving does not release the right car. It keeps waiting on every frame
        // until the right side's light state reaches Green, and by then it has been admitted.
        crossing.RemoveCarFromCrossRoad(fromBottom);
        Assert.False(fromBottom.OnCrossroad);
        while (crossing.lightsStates[(int)CrossroadSide.Right] != (int)TrafficCrossing.LightState.Green)
        {
            Assert.True(fromRight.WaitingOnCrossroad);
            Engine.Frame(0.1f);
        }
        Assert.True(fromRight.OnCrossroad);
        Assert.False(fromRight.WaitingOnCrossroad);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TurningCarsYieldToCrossingTrafficAndGoWhenItLeaves()
    {
        StartTraffic();
        // Lets right turns go on red, though they still yield to cars on the crossing.
        manager.allowsGoRightOnRed = true;
        TrafficCarBehaviour straight = Car(CrossroadSide.Bottom, Turn.Straight);
        TrafficCarBehaviour oncomingLeft = Car(CrossroadSide.Top, Turn.Left);
        TrafficCarBehaviour rightOnRed = Car(CrossroadSide.Right, Turn.Right);
        TrafficCarBehaviour straightOnRed = Car(CrossroadSide.Left, Turn.Straight);

        // The oncoming left turn yields to the straight car and names it in WaitingFor. The
        // right-on-red car and the straight car from the red left side are refused as well.
        Assert.True(Arrive(straight, CrossroadSide.Bottom));
        Assert.False(Arrive(oncomingLeft, CrossroadSide.Top));
        Assert.Same(straight, oncomingLeft.WaitingFor);
        Assert.False(Arrive(rightOnRed, CrossroadSide.Right));
        Assert.False(Arrive(straightOnRed, CrossroadSide.Left));
        // After a few frames the right-on-red car is queued behind the same straight car. When
        // that car leaves, the left turn is admitted immediately and the right turn within a few
        // frames, while the straight car on red keeps waiting.
        Engine.Run(0.3f, 0.1f);
        Assert.True(rightOnRed.WaitingOnCrossroad);
        Assert.Same(straight, rightOnRed.WaitingFor);

        crossing.RemoveCarFromCrossRoad(straight);
        Assert.True(oncomingLeft.OnCrossroad);
        Engine.Run(0.3f, 0.1f);
        Assert.True(rightOnRed.OnCrossroad);
        Assert.True(straightOnRed.WaitingOnCrossroad);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARightTurnFromALaneWhoseTypeIsPastItsSidesLaneCountIsAdmittedOnGreen()
    {
        StartTraffic();
        // Bottom has a single lane here, so groupType 2 lies past its lane count; a right turn
        // from it must still be admitted on green without throwing.
        lanes[CrossroadSide.Bottom].groupType = 2;
        TrafficCarBehaviour right = Car(CrossroadSide.Bottom, Turn.Right);

        Assert.True(Arrive(right, CrossroadSide.Bottom));
        Assert.True(right.OnCrossroad);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCrossingRebuildsItsQueuesFromTheRestoredCarsWhenRecordingResumesAfterARewind()
    {
        StartTraffic();
        // A 60 s buffer keeps the early frames available for the rewind to 5 s.
        recorder.bufferLengthSeconds = 60f;
        TrafficCarBehaviour car = Car(CrossroadSide.Right, Turn.Straight, true);
        Engine.Frame(0.1f);
        // The right car arrives on red and is queued; the loop then waits, up to 30 s of game
        // time, until the cycle admits it.
        Assert.False(Arrive(car, CrossroadSide.Right));
        while (!car.OnCrossroad && GameManager.Instance.ElapsedTime < 30f)
        {
            Engine.Frame(0.1f);
        }

        // At 5 s the right side was red and the car was queued. After resuming there, the crossing
        // must rebuild its queue from the restored car: the car waits again, is off the crossing,
        // and is admitted within the next 20 s.
        recorder.StartRewind();
        recorder.SetTime(5f);
        recorder.StopRewind();
        Engine.Frame(0.1f);
        Assert.True(car.WaitingOnCrossroad);
        Assert.False(car.OnCrossroad);
        Assert.Equal((int)TrafficCrossing.LightState.Red, crossing.lightsStates[(int)CrossroadSide.Right]);
        Engine.Run(20f, 0.1f);
        Assert.True(car.OnCrossroad);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATrafficCarsPoseActivityAndRouteStateAreRecordedAndRestored()
    {
        StartTraffic();
        TrafficCarBehaviour car = Car(CrossroadSide.Bottom, Turn.Straight, true);
        // For 3 s the car's x tracks game time. At about 1 s its turn, route index and crossing
        // state change, and after 2 s it is deactivated, so each rewind target sees a different
        // recorded state.
        while (GameManager.Instance.ElapsedTime < 3f)
        {
            float time = GameManager.Instance.ElapsedTime;
            car.transform.position = new Vector3(time, 0f, 0f);
            if (time > 1f && time < 1.1f)
            {
                car.CarTurnDirection = Turn.Left;
                car.RouteWrapper.currentGroupIndex = 1;
                Arrive(car, CrossroadSide.Bottom);
            }
            if (time > 2f && car.gameObject.activeSelf)
            {
                car.gameObject.SetActive(false);
            }
            Engine.Frame(0.1f);
        }

        recorder.StartRewind();
        // At 1.55 s, between the 0.1 s frames, the car was active, listed by the manager, at x =
        // 1.55 to three decimals, turning left on group 1 and on the crossing. At 0.5 s it was
        // straight on group 0 and off the crossing.
        recorder.SetTime(1.55f);
        Assert.True(car.gameObject.activeSelf);
        Assert.Contains(car, manager.activeTrafficCars);
        Assert.Equal(1.55f, car.transform.position.x, 3);
        Assert.Equal(Turn.Left, car.CarTurnDirection);
        Assert.Equal(1, car.RouteWrapper.currentGroupIndex);
        Assert.True(car.OnCrossroad);
        recorder.SetTime(0.5f);
        Assert.Equal(Turn.Straight, car.CarTurnDirection);
        Assert.Equal(0, car.RouteWrapper.currentGroupIndex);
        Assert.False(car.OnCrossroad);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RoadIsFoundInTheSceneAndAWaypointChangesColourWhenVisitedInOrder()
    {
        // Road.Instance is null before any Road exists and afterwards returns the one in the
        // scene.
        Assert.Null(Road.Instance);
        var road = new GameObject("Road").AddComponent<Road>();
        Assert.Same(road, Road.Instance);

        // Each waypoint of the started level gets a WaypointColorChange with its own renderer and
        // the target material; a material with a null shader suffices because only its identity is
        // compared.
        GameScene.Start();
        Waypoint[] waypoints = GameScene.Elements<Waypoint>();
        var reached = new Material((Shader)null);
        var colours = waypoints.Select(x =>
        {
            var colour = x.gameObject.AddComponent<WaypointColorChange>();
            colour.meshRen1 = x.gameObject.AddComponent<MeshRenderer>();
            colour.materialWanted = reached;
            return colour;
        }).ToArray();
        Engine.Frame();

        // Entering the second waypoint first leaves it uncoloured, and entering the first sets its
        // material, so only the waypoint next in order changes colour.
        GameScene.Enter(waypoints[1]);
        Assert.Null(colours[1].meshRen1.sharedMaterial);
        GameScene.Enter(waypoints[0]);
        Assert.Same(reached, colours[0].meshRen1.sharedMaterial);
        Assert.Empty(Engine.Exceptions);
    }
}
