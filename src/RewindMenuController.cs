/*
 * Opens the menu named menuName whenever the recorder enters enabledState and closes it on every
 * other state change. It listens only when recording is enabled.
 */
using GameStateRecording;
using UnityEngine;

public class RewindMenuController : MonoBehaviour
{

    public GameStateRecorder.RecorderState enabledState = GameStateRecorder.RecorderState.Rewinding;
    public string menuName = "TimeRewind";

    void Awake()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            GameStateRecorder.Instance.StateChanged += HandleStateChanged;
        }
    }

    void OnDestroy()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
    }

    void HandleStateChanged(GameStateRecorder.RecorderState recorderState)
    {
        if (recorderState == enabledState)
        {
            MenuManager.Instance.OpenMenu(menuName, false);
        }
        else
        {
            // Any state other than enabledState closes the menu, including states that follow one
            // that never opened it.
            MenuWindow menu = MenuManager.Instance.GetMenu(menuName);
            MenuManager.Instance.CloseMenu(menu, false);
        }
    }

    void HandleAnimationFinished(GameObjectAnimation gameObjectAnimation)
    {
        MenuManager.Instance.CloseMenu(menuName, false);
    }
}
