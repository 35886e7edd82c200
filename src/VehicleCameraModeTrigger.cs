using UnityEngine;
using ParkingGame.Cameras;

/// <summary>
/// Sets a camera mode while a vehicle is inside, restoring the earlier mode when the last
/// overlapping trigger is left.
/// </summary>
public class VehicleCameraModeTrigger : VehicleActionTrigger
{
	/// <summary>
	/// Shared across all triggers so overlapping zones restore the mode only once.
	/// </summary>
	private static int activeTriggersCount = 0;

	private static CarCameras.CameraMode cameraModeDefault = (CarCameras.CameraMode)(-1);

	private bool isActive = false;

	public CarCameras.CameraMode cameraModeInside = CarCameras.CameraMode.TargetRelative;


	protected override void VehicleEnteredTrigger( Collider collider )
	{
		if (CameraSettingsManager.Instance != null && CameraSettingsManager.Instance.CarCamera != null)
		{		
			// The default is captured once, on the first entry with no active triggers.
			if (cameraModeDefault == (CarCameras.CameraMode)(-1) && activeTriggersCount == 0)
			{
				cameraModeDefault = CameraSettingsManager.Instance.CarCamera.cameraMode;
			}
			CameraSettingsManager.Instance.CarCamera.cameraMode = cameraModeInside;
			activeTriggersCount++;
			isActive = true;
		}
	}


	protected override void VehicleExitedTrigger( Collider collider )
	{
		// Only a vehicle that this trigger counted in is counted out, so an exit after a reset
		// leaves the shared count alone.
		if (isActive && CameraSettingsManager.Instance != null && CameraSettingsManager.Instance.CarCamera != null)
		{
			activeTriggersCount--;
			if (activeTriggersCount == 0)
			{
				CameraSettingsManager.Instance.CarCamera.cameraMode = cameraModeDefault;
			}
			isActive = false;
		}
	}


	protected override void ResetTriggerState()
	{
		// Counts the vehicle out only if this trigger had counted it in, so the count stays balanced
		// and the last one restores the default mode.
		if( isActive )
			VehicleExitedTrigger( null );
		isActive = false;
	}

}
