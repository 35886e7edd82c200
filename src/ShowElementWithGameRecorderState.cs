/*
 * Keeps the object active only while the recorder is in stateEnabled, updating on each recorder
 * state change.
 */
using GameStateRecording;
using ParkingGame.Gameplay;
using UnityEngine;

public class ShowElementWithGameRecorderState : MonoBehaviour
{
    public GameStateRecorder.RecorderState stateEnabled;

    void Start()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            GameStateRecorder.Instance.StateChanged += HandleStateChanged;
            SetState();
        }
        else
        {
            // With no recorder, or with recording disabled, the state counts as Idle, so the
            // object is shown only if stateEnabled is Idle, and no later updates follow.
            SetState(GameStateRecorder.RecorderState.Idle);
        }
    }

    void OnDestroy()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
    }

    void HandleStateChanged(GameStateRecorder.RecorderState state)
    {
        SetState(state);
    }

    void SetState()
    {
        if (GameStateRecorder.Instance != null)
        {
            SetState(GameStateRecorder.Instance.State);
        }
    }

    void SetState(GameStateRecorder.RecorderState elementState)
    {
        gameObject.SetActive(elementState == stateEnabled);
    }
}
