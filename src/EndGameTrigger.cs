/*
 * Ends the round when a vehicle first enters the end area after the game has started. That first
 * entry sets this trigger's flag and a static flag shared by every instance, then asks GameManager
 * to run EndAreaCrash handling after waitTimeBeforeGameEnd seconds. If the state recorder is
 * recording, the trigger waits for it to start rewinding and then clears both flags, so the
 * rewound run can end again.
 */
using ParkingGame.Gameplay;
using UnityEngine;

public class EndGameTrigger : VehicleActionTrigger
{
    public float waitTimeBeforeGameEnd = 2.5f;
    
    private int collidersInArea = 0;
    
    /// <summary>
    /// Shared by all end triggers, so only the first zone entered in a round starts the end. An
    /// instance clears it on reset or rewind only when wasAreaEntered shows that instance set it.
    /// </summary>
    private static bool anyZoneEntered = false;
    private bool wasAreaEntered = false;

    protected void OnDestroy()
    {
        if(GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
        anyZoneEntered = false;
    }

    protected override void ResetTriggerState()
    {
        StopAllCoroutines();
        if(wasAreaEntered)
        {
            wasAreaEntered = false;
            anyZoneEntered = false;
        }
        collidersInArea = 0;
    }

    protected override void VehicleEnteredTrigger(Collider collider)
    {
        if(GameManager.Instance.IsGameStarted && !wasAreaEntered && !anyZoneEntered)
        {
            wasAreaEntered = true;
            anyZoneEntered = true;
            if(GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
            {
                GameStateRecorder.Instance.StateChanged += HandleStateChanged;
            }
            
            GameManager.Instance.StartCrashHandlingProcess(CrashHandling.CrashContext.EndAreaCrash, waitTimeBeforeGameEnd);
        }
        collidersInArea++;
    }

    private void HandleStateChanged(GameStateRecorder.RecorderState recorderState)
    {
        if(recorderState == GameStateRecorder.RecorderState.Rewinding)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
            if(wasAreaEntered)
            {
                wasAreaEntered = false;
                anyZoneEntered = false;
            }
        }
    }

    protected override void VehicleExitedTrigger(Collider collider)
    {
        collidersInArea--;
    }
}
