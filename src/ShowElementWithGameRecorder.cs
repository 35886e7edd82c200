/*
 * Shows or hides the object depending on whether recording is enabled, checking at Start and again
 * on each level load.
 */
using GameStateRecording;
using UnityEngine;
using ParkingGame.Gameplay;

public class ShowElementWithGameRecorder : MonoBehaviour
{
    public bool stateWithGameRecording = true;

    void Start()
    {
        SetState();
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    void SetState()
    {
        SetState(RecordingEnabled());
    }

    /// <summary>
    /// The object is active when the recording state equals stateWithGameRecording: with
    /// stateWithGameRecording false, enabled recording hides the object and disabled recording
    /// shows it.
    /// </summary>
    void SetState(bool state)
    {
        if (state)
        {
            gameObject.SetActive(stateWithGameRecording);
        }
        else
        {
            gameObject.SetActive(!stateWithGameRecording);
        }
    }

    bool RecordingEnabled()
    {
        return GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled;
    }

    void HandleLevelLoaded()
    {
        SetState();
    }

}
