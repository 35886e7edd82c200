/*
 * Tests game-state recording and rewinding: StartRecordedGame starts a game scene with a
 * GameStateRecorder, and each test then advances frames, moves the recorder into rewinding, scrubs
 * with SetTime and stops, checking game time, recorded objects and the UI parts that follow the
 * recorder's state. The constructor and Dispose put shared static state back (scene, audio pause,
 * plugin parameters, stats tracking, the initialization flag, internet reachability), so one
 * test's changes don't carry into the next. Buttons are worked through Press and Release on their
 * ObserverCollider, as a touch would.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using GameStateRecording;
using ParkingGame.Audio;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

public class RecordingTests : IDisposable
{
    public RecordingTests()
    {
        GameScene.Reset();
        AudioListener.pause = false;
        PluginManager.Parameters.Clear();
    }

    public void Dispose()
    {
        StatsTracking.Stop();
        GameScene.Reset();
        // Set back through reflection; the camera target test runs ApplicationInitialization, and
        // this clears what that run leaves behind.
        typeof(ApplicationInitialization).GetProperty("IsInitialized").SetValue(null, false);
        Application.internetReachability = NetworkReachability.NotReachable;
    }

    /// <summary>
    /// The game scene with its recorder, level01 started and recorded.
    /// </summary>
    public static GameStateRecorder StartRecordedGame(bool recordingEnabled = true)
    {
        var recorder = new GameObject("GameStateRecorder").AddComponent<GameStateRecorder>();
        recorder.RecordingEnabled = recordingEnabled;
        GameScene.Start();
        return recorder;
    }

    /// <summary>
    /// A Button with the given components, as a scene holds it; built inactive so that their Awake
    /// sees the fields set.
    /// </summary>
    static T AddButton<T>(Action<T> setUp = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(Button));
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // A null setUp leaves the component's defaults.
        setUp?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    static void Press(Component button)
    {
        // Needs an ObserverCollider on the button's object; without one GetComponent returns null
        // and the call throws.
        button.GetComponent<ObserverCollider>().OnTouchDown(new ObserverTouch());
    }

    static void Release(Component button)
    {
        button.GetComponent<ObserverCollider>().OnTouchUp(new ObserverTouch());
    }

    static float Elapsed
    {
        get { return GameManager.Instance.ElapsedTime; }
    }

    [Fact]
    public void ARigidbodyIsRecordedAtIntervalsAndPutBackWhenTheRecorderIsSetToAnEarlierTime()
    {
        GameStateRecorder recorder = StartRecordedGame();
        // A 1 s buffer keeps only the last second of the recording.
        recorder.bufferLengthSeconds = 1f;
        var body = new GameObject("Body", typeof(Rigidbody), typeof(RigidbodyStateRecorder)).GetComponent<Rigidbody>();
        // 32 frames of 1/16 s make 2 s, with x position and velocity equal to game time at each
        // frame.
        for (int i = 0; i < 32; i++)
        {
            body.transform.position = new Vector3(Elapsed, 0f, 0f);
            body.velocity = new Vector3(Elapsed, 0f, 0f);
            Engine.Frame(0.0625f);
        }

        recorder.StartRewind();
        Assert.Equal(GameStateRecorder.RecorderState.Rewinding, recorder.State);
        // 1.52 lies between samples at 1.5 and 1.5625; the position comes out at exactly 1.52,
        // while the velocity only has to fall in a window at or below it.
        recorder.SetTime(1.52f);
        Assert.Equal(1.52f, Elapsed, 3);
        Assert.Equal(1.52f, body.transform.position.x, 3);
        Assert.InRange(body.velocity.x, 1.39f, 1.52f);
        // While rewinding, frames do not move game time.
        Engine.Run(1f);
        Assert.Equal(1.52f, Elapsed, 3);
        recorder.SetTime(0f);
        // SetTime(0) lands on the start of the recording, which because of the buffer is 1 s
        // before its end.
        Assert.Equal(recorder.recordingEndTime - 1f, recorder.recordingStartTime, 3);
        Assert.Equal(recorder.recordingStartTime, body.transform.position.x, 3);

        // Going on from 1.2 s drops what was recorded after it.
        recorder.SetTime(1.2f);
        recorder.StopRewind();
        // Ten frames moving along y with x at 0, so values recorded before and after the cut can
        // be told apart.
        for (int i = 0; i < 10; i++)
        {
            body.transform.position = new Vector3(0f, Elapsed, 0f);
            Engine.Frame(0.0625f);
        }
        recorder.StartRewind();
        recorder.SetTime(1.55f);
        // At 1.55 s the body has x = 0 and y ≈ 1.55, so the state comes from the new run.
        Assert.Equal(0f, body.transform.position.x, 3);
        Assert.Equal(1.55f, body.transform.position.y, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheValueTrackerGivesTheValueInEffectAtATimeAndDropsLaterChanges()
    {
        var tracker = new ValueChangeTracker<int>(5);
        tracker.AddChange(1f, 7);
        tracker.AddChange(2f, 9);

        // A tracker with no value and no changes gives default(int).
        Assert.Equal(0, new ValueChangeTracker<int>().GetValue(3f));
        // Before the first change the initial value 5 applies.
        Assert.Equal(5, tracker.GetValue(0.5f));
        Assert.Equal(7, tracker.GetValue(1f));
        Assert.Equal(9, tracker.GetValue(10f));
        // Removing to 1 s keeps the change at 1 s and drops the one at 2 s.
        tracker.RemoveToTime(1f);
        Assert.Equal(7, tracker.GetValue(10f));
        tracker.RemoveToTime(-1f);
        Assert.Empty(tracker.valueChanges);
    }

    [Fact]
    public void ClearingATrafficCarStateDropsEveryTrackedChangeAndRecord()
    {
        var state = new NewTrafficCarState(2, 0);
        // Every public ValueChangeTracker<> field is found by reflection and given a new tracker,
        // seeded with the default of its value type or null for reference types, so every such
        // field is covered without naming them.
        FieldInfo[] trackers = typeof(NewTrafficCarState).GetFields().Where(x => x.FieldType.IsGenericType
            && x.FieldType.GetGenericTypeDefinition() == typeof(ValueChangeTracker<>)).ToArray();
        foreach (FieldInfo tracker in trackers)
        {
            Type value = tracker.FieldType.GetGenericArguments()[0];
            tracker.SetValue(state, Activator.CreateInstance(tracker.FieldType, value.IsValueType ? Activator.CreateInstance(value) : null));
        }
        // Marks one record with a time so Clear has something to reset; a cleared record reads -1.
        state.records[1].FrameTime = 1f;

        state.Clear();
        Assert.All(trackers, x => Assert.Empty((IEnumerable)x.FieldType.GetField("valueChanges").GetValue(x.GetValue(state))));
        Assert.Equal(-1f, state.records[1].FrameTime);
    }

    [Fact]
    public void TheRewindButtonOpensTheRewindMenuAndTheSliderScrubsTheRecordedTime()
    {
        GameStateRecorder recorder = StartRecordedGame();
        // The rewind menu lives under MenuManager, inactive until opened.
        var rewindMenu = new GameObject("TimeRewind", typeof(MenuWindow));
        rewindMenu.SetActive(false);
        rewindMenu.transform.SetParent(MenuManager.Instance.transform, false);
        new GameObject("RewindMenuController", typeof(RewindMenuController));
        DragSlider slider = new GameObject("Slider", typeof(DragSlider), typeof(GameRewindSliderBinding)).GetComponent<DragSlider>();
        StartRewindCommand rewindButton = AddButton<StartRewindCommand>();
        Engine.Run(4f, 0.1f);

        // Moving the slider before a rewind leaves game time alone.
        slider.SetValue(0.5f);
        Assert.InRange(Elapsed, 3.9f, 4.1f);
        Press(rewindButton);
        Release(rewindButton);
        Assert.Equal(GameStateRecorder.RecorderState.Rewinding, recorder.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(rewindMenu.activeSelf);
        // Starting a rewind puts the slider at the end of the recording.
        Assert.Equal(1f, slider.Value);

        slider.SetValue(0.25f);
        // The slider value is the fraction of the recording's end time: 0.25 × end.
        Assert.Equal(recorder.recordingEndTime / 4f, Elapsed, 3);
        recorder.StopRewind();
        Assert.False(rewindMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(1f, 0.1f);
        // From about 1 s, one more second of play brings game time to about 2 s.
        Assert.InRange(Elapsed, 1.9f, 2.1f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HoldingTheScrubButtonMovesTheRecordedTimeAndThePlayButtonPlaysItToTheEndWithoutTheGui()
    {
        GameStateRecorder recorder = StartRecordedGame();
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        var dragCamera = new GameObject("DragCamera", typeof(Camera)).GetComponent<Camera>();
        new GameObject("DragObserver").AddComponent<DragObserver>().Cam = dragCamera;
        var cameras = new GameObject("CarCameras", typeof(Camera), typeof(CarCameras)).GetComponent<CarCameras>();
        cameras.camera = cameras.GetComponent<Camera>();
        new GameObject("CameraSettings").AddComponent<CameraSettingsManager>().carCamera = cameras;
        DragSlider slider = new GameObject("Slider").AddComponent<DragSlider>();
        // Steps back 1 s of recording per second held, moving the same slider.
        MoveRecordingCommand back = AddButton<MoveRecordingCommand>(x =>
        {
            x.direction = Direction.Backward;
            x.moveSpeed = 1f;
            x.dragSlider = slider;
        });
        MoveRecordingCommand play = AddButton<MoveRecordingCommand>(x =>
        {
            x.PlayWithDisableGUI = true;
            x.dragSlider = slider;
        });
        Engine.Run(4f, 0.1f);
        recorder.StartRewind();
        recorder.SetTime(4f);

        Press(back);
        Engine.Run(0.3f, 0.1f);
        Release(back);
        Engine.Run(0.5f, 0.1f);
        // Held for 0.3 s it moves back 0.3 s, and after release it stays there.
        Assert.Equal(recorder.recordingEndTime - 0.3f, Elapsed, 3);
        Assert.Equal(Elapsed / recorder.recordingEndTime, slider.Value, 3);

        // Playback unpauses audio, turns off the drag camera and sets the far clip to 400; at the
        // end of the recording audio is paused again, the drag camera is back on and the far clip
        // is 1000.
        audio.Pause = true;
        Press(play);
        Release(play);
        Engine.Frame(0.1f);
        Assert.False(audio.Pause);
        Assert.False(dragCamera.enabled);
        Assert.Equal(400f, cameras.camera.farClipPlane);
        Engine.Run(5f, 0.1f);
        Assert.Equal(recorder.recordingEndTime, Elapsed, 3);
        Assert.Equal(1f, slider.Value);
        Assert.True(audio.Pause);
        Assert.True(dragCamera.enabled);
        Assert.Equal(1000f, cameras.camera.farClipPlane);

        // Pausing the audio ends a playback and puts the cameras back too.
        recorder.SetTime(1f);
        Press(play);
        Release(play);
        Engine.Frame(0.1f);
        audio.Pause = true;
        Engine.Frame(0.1f);
        Assert.True(dragCamera.enabled);
        Assert.Equal(1000f, cameras.camera.farClipPlane);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ElementsShowByRecorderStateAndByRecordingBeingOn()
    {
        GameStateRecorder recorder = StartRecordedGame();
        var withRecording = new GameObject("WithRecording", typeof(ShowElementWithGameRecorder));
        var withoutRecording = new GameObject("WithoutRecording");
        // Inactive while the field is set, so its Awake sees false.
        withoutRecording.SetActive(false);
        withoutRecording.AddComponent<ShowElementWithGameRecorder>().stateWithGameRecording = false;
        withoutRecording.SetActive(true);
        var whileRewinding = new GameObject("WhileRewinding");
        whileRewinding.AddComponent<ShowElementWithGameRecorderState>().stateEnabled = GameStateRecorder.RecorderState.Rewinding;
        var whileRecording = new GameObject("WhileRecording", typeof(ShowElementWithGameRecorderState));
        whileRecording.GetComponent<ShowElementWithGameRecorderState>().stateEnabled = GameStateRecorder.RecorderState.Recording;
        Engine.Frame();

        Assert.True(withRecording.activeSelf);
        Assert.False(withoutRecording.activeSelf);
        Assert.False(whileRewinding.activeSelf);
        Assert.True(whileRecording.activeSelf);
        recorder.StartRewind();
        Assert.True(whileRewinding.activeSelf);
        Assert.False(whileRecording.activeSelf);

        // Turning recording off takes effect on the next level load.
        recorder.RecordingEnabled = false;
        GameManager.Instance.LoadLevel();
        Engine.Frame();
        Assert.False(withRecording.activeSelf);
        Assert.True(withoutRecording.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheRewindOnDemandAnimationPlaysWhenARewindStartsAndBackWhenItEnds()
    {
        GameStateRecorder recorder = StartRecordedGame();
        var go = new GameObject("RewindControls");
        go.SetActive(false);
        var animation = go.AddComponent<GameObjectAnimation>();
        // A single animation step from the origin to one unit up.
        animation.animationData = new[] { new GameObjectAnimation.AnimationData { positionFrom = Vector3.zero, positionTo = Vector3.up } };
        go.AddComponent<RewindOnDemandAnimationController>().stateWithRewindOnDemand = true;
        go.SetActive(true);

        recorder.StartRewind();
        Engine.Run(1.1f);
        Assert.Equal(Vector3.up, go.transform.localPosition);
        recorder.StopRewind();
        Engine.Frame();
        // Stopping the rewind plays the animation back toward the origin.
        Assert.True(animation.IsPlaying);
        Engine.Run(1.1f);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCameraTargetIsDetachedFromTheCarUntilPressedAgainOrRecordingResumesAndIsNudgedAlongAnAxis()
    {
        GameStateRecorder recorder = StartRecordedGame();
        new GameObject("Init").AddComponent<ApplicationInitialization>();
        Engine.Frame();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PluginManager.Parameters["CAN_DISABLE_GUI"] = "true";
        var cameras = new GameObject("CarCameras").AddComponent<CarCameras>();
        var settings = new GameObject("CameraSettings").AddComponent<CameraSettingsManager>();
        settings.carCamera = cameras;
        Transform carTarget = GameManager.Instance.Vehicle.transform;
        cameras.target = carTarget;
        DisconnectCameraTargetCommand disconnect = AddButton<DisconnectCameraTargetCommand>();
        MoveCameraTargetCommand up = AddButton<MoveCameraTargetCommand>(x => x.ButtonAxis = CameraDirectionAxis.Plus_Y_Axis);

        // Disconnecting swaps the camera target for a temporary object and locks the camera
        // settings.
        Press(disconnect);
        Release(disconnect);
        Assert.Equal("TMPDisconnectTarget", cameras.target.name);
        Assert.True(settings.isInLockedState);
        Press(up);
        Engine.Run(0.1f, 0.02f);
        Release(up);
        Engine.Run(0.1f, 0.02f);
        Assert.Equal(0.3f, cameras.target.localPosition.y, 3);
        // An offset with no axis puts the target back on the car's position.
        up.PosOffset(CameraDirectionAxis.none);
        Assert.Equal(carTarget.position, cameras.target.position);
        Press(disconnect);
        Release(disconnect);
        Assert.Same(carTarget, cameras.target);

        // A rewind keeps the target detached; resuming the recording reattaches it and sets the
        // button back to up.
        Press(disconnect);
        Release(disconnect);
        recorder.StartRewind();
        Assert.NotSame(carTarget, cameras.target);
        recorder.StopRewind();
        Assert.Same(carTarget, cameras.target);
        Assert.Equal(Button.ButtonState.Up, disconnect.GetComponent<Button>().buttonState);

        Press(disconnect);
        Release(disconnect);
        // A restart reattaches the target and unlocks the settings.
        GameManager.Instance.RestartLevel();
        Assert.Same(carTarget, cameras.target);
        Assert.False(settings.isInLockedState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnEndZoneEnteredWhileRecordingIsReArmedByARewind()
    {
        GameStateRecorder recorder = StartRecordedGame();
        var endZone = new GameObject("EndZone", typeof(BoxCollider), typeof(EndGameTrigger));
        Engine.Run(1f);

        GameScene.Enter(endZone.transform);
        Engine.Run(1f);
        recorder.StartRewind();
        // Rewound to 0.5 s, before the end zone was entered at 1 s, the game keeps playing.
        recorder.SetTime(0.5f);
        recorder.StopRewind();
        Engine.Run(3f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);

        // Entering again ends the game, so the rewind re-armed the zone; 2.6 s is given for the
        // end to happen.
        GameScene.Enter(endZone.transform);
        Engine.Run(2.6f);
        Assert.Equal(GameState.EndGameAnimation, GameManager.Instance.GameState);
        Assert.Empty(Engine.Exceptions);
    }
}
