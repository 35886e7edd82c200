using System;
using UnityEngine;

/// <summary>
/// Records the game's state while recording is enabled, so that the game can be rewound; it
/// tells when its state changes.
/// </summary>
public class GameStateRecorder : MonoBehaviour
{
    public enum RecorderState
    {
        Rewinding
    }

    public static GameStateRecorder Instance { get; private set; }

    public event Action<RecorderState> StateChanged = delegate { };

    public bool RecordingEnabled { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
