using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Levels;

/// <summary>
/// Base for triggers that react only to colliders on the "Vehicle" layer and reset their state when
/// the game restarts or a level starts loading.
/// </summary>
public abstract class VehicleActionTrigger : MonoBehaviour
{
    private int vehicleLayer;
    
    protected abstract void ResetTriggerState();
    
    protected abstract void VehicleEnteredTrigger(Collider collider);
    
    protected abstract void VehicleExitedTrigger(Collider collider);
    
    private void Awake()
    {
        vehicleLayer = LayerMask.NameToLayer("Vehicle");
        // When GameManager does not exist yet, attaching waits for its InstanceInit event;
        // otherwise it attaches right away.
        if (GameManager.Instance == null)
        {
            GameManager.InstanceInit += HandleInstanceInit;
        }
        else
        {
            AttachEventHandlers();
        }
    }
    
    private void OnDestroy()
    {
        GameManager.InstanceInit -= HandleInstanceInit;
        
        DetachEventHandlers();
    }
    
    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer)
        {
            VehicleEnteredTrigger(collider);
        }
    }
    
    protected virtual void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer)
        {
            VehicleExitedTrigger(collider);
        }
    }
    
    private void AttachEventHandlers()
    {
        GameManager.Instance.GameRestart += HandleGameRestart;
        LevelDataManager.Instance.LevelLoadingStarted += HandleGameRestart;
    }

    private void HandleInstanceInit()
    {
        // Unsubscribes first, so a later InstanceInit does not attach the handlers a second
        // time.
        GameManager.InstanceInit -= HandleInstanceInit;
        AttachEventHandlers();
    }

    private void DetachEventHandlers()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart -= HandleGameRestart;
        }
        LevelDataManager.Instance.LevelLoadingStarted -= HandleGameRestart;
    }
    
    private void HandleGameRestart()
    {
        // Unity's overloaded null check skips a destroyed trigger whose handler is still
        // subscribed.
        if (this != null)
        {
            ResetTriggerState();
        }
    }
}
