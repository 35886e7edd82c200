/*
 * Draws the current level's vehicle upgrade level over its maximum, with minus and plus buttons.
 * While a GameManager is waiting for the player or playing, a button changes the level and, if the
 * change succeeds, restarts the level.
 */
using ParkingGame.Gameplay;
using Settings;
using UnityEngine;

public class GarageUpgradesTest : MonoBehaviour
{
    private void OnGUI()
    {
        // Sized from the screen: placed 60% across, within the top tenth of the height.
        GUI.Label(
            new Rect(Screen.width*0.6f, 
                0, 
                Screen.width*0.2f, 
                Screen.height*0.1f), 
            GameSettings.Instance.levelSettings.VehicleType + ": "
            + Garage.GarageConfigDataManager.Instance.Config.GetSerializableParameters(GameSettings.Instance.levelSettings.VehicleType).upgradeLevel
            + "/" + Garage.GarageConfigDataManager.Instance.Config.GetSerializableParameters(GameSettings.Instance.levelSettings.VehicleType).maxUpgradeLevel);
        
        
        // GUI.Button is evaluated first, so the button is still drawn without a GameManager, but a
        // click only counts when one exists.
        if (GUI.Button(
            new Rect(Screen.width*0.6f, 
                Screen.height*0.1f, 
                Screen.width*0.1f, 
                Screen.height*0.1f),
            "-")
            && GameManager.Instance)
        {
            if(GameManager.Instance.GameState == GameState.WaitingForPlayer  || GameManager.Instance.GameState == GameState.Playing )
            {
                // RestartLevel runs only when the level actually changed, so clicks at 0, or at
                // the maximum for "+", do nothing.
                if (Garage.GarageUpgrades.DowngradeVehicle(GameSettings.Instance.levelSettings.VehicleType))
                {
                    GameManager.Instance.RestartLevel();
                }
            }
        }
        
        
        if (GUI.Button(
            new Rect(Screen.width*0.7f, 
                Screen.height*0.1f, 
                Screen.width*0.1f, 
                Screen.height*0.1f),
            "+")
            && GameManager.Instance )
        {
            if(GameManager.Instance.GameState == GameState.WaitingForPlayer  || GameManager.Instance.GameState == GameState.Playing )
            {
                if (Garage.GarageUpgrades.UpgradeVehicle(GameSettings.Instance.levelSettings.VehicleType))
                {
                    GameManager.Instance.RestartLevel();
                }
            }
        }
    }
}
