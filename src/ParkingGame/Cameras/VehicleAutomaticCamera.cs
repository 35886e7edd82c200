/*
 * Flips the outside camera between the back and front positions to match the vehicle's driving
 * direction. This only happens when the camera type is In and the position is already Back or
 * Front.
 */
using UnityEngine;
using ParkingGame.Cameras;

namespace ParkingGame.Cameras
{
	public class VehicleAutomaticCamera : MonoBehaviour {

		private Vehicle vehicle;

		/// <summary>
		/// Dead zone for the switch: a DrivingDirection between -1.1 and 1.1 leaves the position
		/// unchanged, so the view does not flip back and forth near a standstill.
		/// </summary>
		private float switchBuffer = 1.1f;

		private void Awake()
		{
			vehicle = GetComponent<Vehicle>();
		}

		public void Update()
		{
			if (vehicle != null && CameraSettingsManager.Instance.CurrentCamType == CameraType.In)
			{
				if (CameraSettingsManager.Instance.CurrentCameraPosition == RelativeCameraPosition.Back || CameraSettingsManager.Instance.CurrentCameraPosition == RelativeCameraPosition.Front)
				{
					if (vehicle.DrivingDirection > switchBuffer && CameraSettingsManager.Instance.CurrentCameraPosition != RelativeCameraPosition.Back)
					{
						CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
					}
					else if (vehicle.DrivingDirection < -switchBuffer && CameraSettingsManager.Instance.CurrentCameraPosition != RelativeCameraPosition.Front)
					{
						CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Front);
					}
				}
			}
		}

	}
}
