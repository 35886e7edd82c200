/*
 * Shows the level-end-zone warning when the first vehicle collider enters. The counter tracks
 * colliders inside, so further colliders of the same vehicle give no repeat until the count
 * returns to zero.
 */
using ParkingGame.Gameplay;
using UnityEngine;

public class EndGameWarningTrigger : VehicleActionTrigger
{
    private int collidersInWarningArea = 0;
    
    protected override void ResetTriggerState()
    {
        collidersInWarningArea = 0;
    }
    
    protected override void VehicleEnteredTrigger(Collider collider)
    {
        if (collidersInWarningArea == 0)
        {
            MessageDisplayManager.Instance.DisplayMessage(MiscTexts.levelEndZoneWarning, MessageStyle.Warning, 0.25f, 2f);
        }
        collidersInWarningArea++;
    }
    
    protected override void VehicleExitedTrigger(Collider collider)
    {
        collidersInWarningArea--;
    }
}
