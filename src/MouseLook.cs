using UnityEngine;

/// <summary>
/// when attached to a gameObject, allows it to be rotated/looked around simple by mouse.
/// </summary>
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
	/// <summary>
	/// axes that the mouse is allowed to rotate the object
	/// </summary>
	public enum RotationAxes
	{
		/// <summary>
		/// Rotates about both x and y axes.
		/// </summary>
		MouseXAndY,
		/// <summary>
		///rotates about only the x axis.
		/// </summary>
		MouseX,
		/// <summary>
		/// rotates about only the y axis.
		/// </summary>
		MouseY
	}

	/// <summary>
	/// axes that the mouse is allowed to rotate the object in
	/// </summary>
	public RotationAxes axes = RotationAxes.MouseXAndY;

	/// <summary>
	/// sensitivity along x axis of rotation.
	/// </summary>
	public float sensitivityX = 15F;

	/// <summary>
	/// sensitivity along y axis of rotation.
	/// </summary>
	public float sensitivityY = 15F;

	/// <summary>
	/// min boundary of rotation around x axis.
	/// </summary>
	public float minimumX = -360F;

	/// <summary>
	/// Max boundary of rotation around x axis.
	/// </summary>
	public float maximumX = 360F;

	/// <summary>
	/// min boundary of rotation around y axis.
	/// </summary>
	public float minimumY = -60F;

	/// <summary>
	/// max boundary of rotation around y axis.
	/// </summary>
	public float maximumY = 60F;

	/// <summary>
	/// value of rotation around x axis.
	/// </summary>
	private float rotationY;

	/// <summary>
	/// Input comes only from a DynamicDpad on this same GameObject; without one no input is read,
	/// but the clamp and angle writes below still run.
	/// </summary>
	private DynamicDpad dpad;

	private void Awake()
	{
		dpad = gameObject.GetComponent<DynamicDpad>();
	}

	private void Update()
	{
		if (axes == RotationAxes.MouseXAndY)
		{
			//calculates rotation around x-axis
			float rotationX = 0;
			// With no dpad, rotationX stays 0, so the yaw is set to 0 every frame.
			if (dpad != null)
			{
				// Yaw is read back from the transform each frame, but pitch is kept in rotationY
				// because localEulerAngles.x reads back as 0..360 (e.g. -10 reads as 350), which
				// would break the clamp.
				rotationX = transform.localEulerAngles.y + dpad.Axes.x * sensitivityX;
				rotationY += dpad.Axes.y * sensitivityY;
			}

			//controls rotation around y axis within specified boundaries
			rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

			//rotation of objects depending on the value of calculation.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			if (dpad != null)
			{
				//rotation of object around x axis.
				transform.Rotate(0, dpad.Axes.x * sensitivityX, 0);
			}
		}
		else
		{
			if (dpad != null)
			{
				//calculates rotation around y axis
				rotationY += dpad.Axes.y*sensitivityY;
			}

			//controls rotation of object within boundaries
			rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

			//rotation of object around y axis within the calculated value.
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}

	/// <summary>
	/// Freezing rotation keeps physics from fighting the direct rotation writes in Update.
	/// </summary>
	private void Start()
	{
		//Freezes rotation of rigidBody if attached to any.
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
