/*
 * Turns the cabin steering wheel to follow the steering value of the parent CarController, but
 * only while the cabin camera is active. The local z angle is eased with SmoothDamp, and a shorter
 * smoothing time is used while the wheel swings back toward center.
 */
using UnityEngine;

public class CabinWheel : MonoBehaviour
{
	CarController _carController;

	Vector3 rotation;
	public bool inverse = false;
	public float maxAngle = 180;
	float _zVelo;
	public float smooth = 0.5f;
	public float backSmooth = 0.1f;
	
	void Awake()
	{
		rotation.x = transform.localEulerAngles.x;
		rotation.y = transform.localEulerAngles.y;
		_carController = transform.GetComponentInParent<CarController>();
	}

	void Update()
	{
		if (ParkingGame.Cameras.CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin)
		{
			// Maps steering from -1..1 onto -maxAngle..maxAngle, with the sign flipped unless
			// inverse is set; with maxAngle 180 and inverse false, steering 1 gives (−1+1)/2 = 0,
			// so the angle is -180, and steering 0 gives 0.
			float rot = Mathf.Lerp(-1 * maxAngle, maxAngle, (_carController.steering * (inverse ? 1 : -1) + 1) / 2);
			float smoothTime = smooth;
			// The current angle lies past the target on its own side of zero, so the wheel is
			// heading back toward center and backSmooth applies.
			if ((rotation.z > 0 && rotation.z > rot) || (rotation.z < 0 && rotation.z < rot))
			{
				smoothTime = backSmooth;
			}
			rotation.z = Mathf.SmoothDamp(rotation.z, rot, ref _zVelo, smoothTime);
			if (float.IsNaN(rotation.z))
			{
				return;
			}
			transform.localEulerAngles = rotation;
		}
	}
}
