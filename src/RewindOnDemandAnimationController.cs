/*
 * Plays an animation forward when the rewind-on-demand state matches stateWithRewindOnDemand, and
 * otherwise plays it backward or jumps back to its start. Awake resets the animation to its start
 * even when no recorder exists.
 */
using ParkingGame.Gameplay;
using GameStateRecording;
using UnityEngine;

public class RewindOnDemandAnimationController : MonoBehaviour
{
    public GameObjectAnimation gameObjectAnimation;
    public Button rewindTimeButton;
    public bool stateWithRewindOnDemand = false;

    void Awake()
    {
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
        {
            GameStateRecorder.Instance.RewindOnDemandStateChanged += HandleRewindOnDemandStateChanged;
        }
        if (gameObjectAnimation == null)
        {
            gameObjectAnimation = GetComponent<GameObjectAnimation>();
        }
        gameObjectAnimation.Rewind();
    }

    void OnDestroy()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.RewindOnDemandStateChanged -= HandleRewindOnDemandStateChanged;
        }
    }

    void HandleRewindOnDemandStateChanged(bool state)
    {
        if (state == stateWithRewindOnDemand)
        {
            // Stopping first lets Play start again while an earlier run is still in progress.
            if (gameObjectAnimation.IsPlaying)
            {
                gameObjectAnimation.Stop();
            }
            gameObjectAnimation.Play();
        }
        else
        {
            if (state != stateWithRewindOnDemand)
            {
                if (gameObjectAnimation.IsPlaying)
                {
                    gameObjectAnimation.Stop();
                }
                // During play or the end-game animation the animation reverses visibly; in any
                // other game state it jumps straight back to the start.
                if (GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.EndGameAnimation)
                {
                    gameObjectAnimation.PlayReverse();
                }
                else
                {
                    gameObjectAnimation.Rewind();
                }
            }
        }
    }
}
