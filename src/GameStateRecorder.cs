using System;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>
/// Records the game's state while recording is enabled, so that the game can be rewound: while the
/// game runs it has every frame recorder record the game time; a rewind pauses the game and sets a
/// time between recordingStartTime and recordingEndTime, moving GameManager's elapsed time with it;
/// it tells when its state changes.
/// </summary>
public class GameStateRecorder : MonoBehaviour
{
    public enum RecorderState
    {
        Idle,
        Recording,
        Rewinding
    }

    public static GameStateRecorder Instance { get; private set; }

    public event Action<RecorderState> StateChanged = delegate { };

    /// <summary>
    /// True when a rewind is asked for, false when the rewind ends.
    /// </summary>
    public event Action<bool> RewindOnDemandStateChanged = delegate { };

    /// <summary>
    /// Raised with the game time on every recorded frame; the frame recorders record at it.
    /// </summary>
    public event Action<float> FrameRecording = delegate { };

    /// <summary>
    /// Raised with the time a rewind sets; the frame recorders restore their state at it.
    /// </summary>
    public event Action<float> TimeSet = delegate { };

    public bool RecordingEnabled { get; set; } = true;

    public RecorderState State { get; private set; }

    /// <summary>
    /// How far back the frame recorders keep their records.
    /// </summary>
    public float bufferLengthSeconds = 10f;

    public float recordingStartTime;
    public float recordingEndTime;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (RecordingEnabled)
        {
            GameManager.Instance.GameStarted += HandleGameStarted;
            GameManager.Instance.GameFinished += HandleGameStopped;
            GameManager.Instance.GameRestart += HandleGameStopped;
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameStarted -= HandleGameStarted;
            GameManager.Instance.GameFinished -= HandleGameStopped;
            GameManager.Instance.GameRestart -= HandleGameStopped;
        }
    }

    void Update()
    {
        if (State == RecorderState.Recording && GameManager.Instance.IsGameStarted)
        {
            recordingEndTime = GameManager.Instance.ElapsedTime;
            recordingStartTime = Mathf.Max(recordingStartTime, recordingEndTime - bufferLengthSeconds);
            FrameRecording(recordingEndTime);
        }
    }

    /// <summary>
    /// Pauses the running game and rewinds it; only a game that is played and recorded can be
    /// rewound.
    /// </summary>
    public void StartRewind()
    {
        if (State != RecorderState.Recording || !GameManager.Instance.IsGameStarted)
        {
            return;
        }
        SetState(RecorderState.Rewinding);
    }

    /// <summary>
    /// Goes on playing and recording from the rewound time; what was recorded after it is dropped.
    /// </summary>
    public void StopRewind()
    {
        if (State != RecorderState.Rewinding)
        {
            return;
        }
        recordingEndTime = GameManager.Instance.ElapsedTime;
        SetState(RecorderState.Recording);
    }

    /// <summary>
    /// Puts the game back to the given time, kept within the recording.
    /// </summary>
    public void SetTime(float time)
    {
        time = Mathf.Clamp(time, recordingStartTime, recordingEndTime);
        GameManager.Instance.ElapsedTime = time;
        TimeSet(time);
    }

    void HandleGameStarted()
    {
        recordingStartTime = recordingEndTime = GameManager.Instance.ElapsedTime;
        SetState(RecorderState.Recording);
    }

    void HandleGameStopped()
    {
        SetState(RecorderState.Idle);
    }

    /// <summary>
    /// A rewind holds the game's time still while it lasts.
    /// </summary>
    void SetState(RecorderState state)
    {
        bool rewindChanged = (State == RecorderState.Rewinding) != (state == RecorderState.Rewinding);
        State = state;
        if (rewindChanged)
        {
            Time.timeScale = state == RecorderState.Rewinding ? 0f : 1f;
        }
        StateChanged(state);
        if (rewindChanged)
        {
            RewindOnDemandStateChanged(state == RecorderState.Rewinding);
        }
    }
}
