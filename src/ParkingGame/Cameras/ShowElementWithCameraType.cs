/*
 * Switches its GameObject on or off by comparing the current camera type with cameraType, with
 * stateWithCamera setting the state used on a match. Subscribing to camera position changes waits
 * until GameManager exists, either at once in Awake or through the InstanceInit event. OnEnable
 * re-applies the current type, and OnDestroy removes both subscriptions.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;

namespace ParkingGame.Cameras
{
	public class ShowElementWithCameraType : MonoBehaviour
	{
		public CameraType cameraType;
		public bool stateWithCamera = true;

		/// <summary>
		/// Starts as -1 cast to the enum so the first SetState call normally sees a change and
		/// applies a state.
		/// </summary>
		private CameraType lastCameraType = (CameraType)(-1);



		// MONO

		protected virtual void Awake ()
		{
			if (GameManager.Instance != null)
			{
				Init();
			}
			else
			{
				GameManager.InstanceInit += Init;
			}
		}



		private void HandleCameraPositionChanged( RelativeCameraPosition position, CameraType newCameraType )
		{
			SetState( newCameraType );
		}



		protected void OnEnable()
		{
			if (CameraSettingsManager.Instance != null)
			{
				SetState( CameraSettingsManager.Instance.CurrentCamType );
			}
		}


		protected virtual void OnDestroy ()
		{
			if (CameraSettingsManager.Instance != null)
			{
				CameraSettingsManager.Instance.CameraPositionChanged -= HandleCameraPositionChanged;
			}

			// Also removes Init if GameManager never initialized before this object was destroyed.
			GameManager.InstanceInit -= Init;
		}
		
		//\MONO
		  


		private void Init()
		{
			GameManager.InstanceInit -= Init;			// unsub the delegate since we are initializing
			if (CameraSettingsManager.Instance != null)
			{
				CameraSettingsManager.Instance.CameraPositionChanged += HandleCameraPositionChanged;
				SetState( CameraSettingsManager.Instance.CurrentCamType );
			}
		}



		protected void SetState( CameraType newCameraType )
		{
			// A repeated camera type is ignored, so SetActive runs only when the type actually
			// changes.
			if (newCameraType != lastCameraType) {
				if( cameraType == newCameraType )
					gameObject.SetActive( stateWithCamera );
				else
					gameObject.SetActive( !stateWithCamera );

				lastCameraType = newCameraType;
			}
		}
	}
}
