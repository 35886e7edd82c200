/*
 * Reads a directional pad each frame. Each axis is mapped with a 0.5 dead zone to -1, 0 or 1 on
 * two added InputControll components. The object is turned toward its movement direction, or
 * toward a second pad's direction when that pad is assigned. Nothing happens after the pad read
 * while no HeliController instance exists.
 */
using UnityEngine;

public class ThrottleTailController : MonoBehaviour
{
	public Camera mainCamera;
	public float cameraHeight = 10.0f;
	public float movementSpeed = 10f;
	public float turnSpeed = 10f;

	public DynamicDpad rotationDpad;

	CharacterController controller;

	private InputControll[] inputControll;

	private DynamicDpad dpad;

	private void Start()
	{
		dpad = gameObject.GetComponent<DynamicDpad>();
		inputControll = new InputControll[2];
		for (int i = 0; i < inputControll.Length; i++)
		{
			// Index 0 follows the vertical axis and index 1 the horizontal axis.
			inputControll[i] = gameObject.AddComponent<InputControll>();
		}
		inputControll[0].name = "Throttle";
		inputControll[1].name = "TailRotor";
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		Vector3 moveDirection = new Vector3();
		Quaternion lookingDirection;

		if (dpad != null) {
			moveDirection = new Vector3(dpad.Axes.x * movementSpeed * deltaTime, 0, dpad.Axes.y * movementSpeed * deltaTime);

			if (HeliController.Instance == null)
			{
				// This early return also skips the rotationDpad turning below.
				return;
			}

			//update the movement animation
			if (dpad.Axes.x > 0.5f)
			{
				// For example, x = 0.7 gives 1, x = 0.3 gives 0, and x = -0.8 gives -1.
				inputControll[1].Value = 1;
			}
			else if (dpad.Axes.x < -0.5f)
			{
				inputControll[1].Value = -1;
			}
			else
			{
				inputControll[1].Value = 0;
			}

			if (dpad.Axes.y > 0.5f)
			{
				inputControll[0].Value = 1;
			}
			else if (dpad.Axes.y < -0.5f)
			{
				inputControll[0].Value = -1;
			}
			else
			{
				inputControll[0].Value = 0;
			}
			// turn us to face where we going to be

			if (moveDirection.sqrMagnitude != 0)
			{
				// When rotationDpad is assigned, it alone controls facing.
				if (rotationDpad == null)
				{
					lookingDirection = Quaternion.LookRotation(moveDirection);
					transform.rotation = Quaternion.Slerp(transform.rotation, lookingDirection, deltaTime * turnSpeed);
				}
			}
		}

		// HasNonZeroInput keeps LookRotation from being given a zero vector.
		if (rotationDpad != null && rotationDpad.HasNonZeroInput)
		{
			//construct quaternion from shoot direction
			moveDirection = new Vector3(rotationDpad.Axes.x, 0, rotationDpad.Axes.y);
			lookingDirection = Quaternion.LookRotation(moveDirection);
			// Each frame the rotation covers deltaTime times turnSpeed of the remaining angle,
			// about 0.16 at 60 fps with turnSpeed 10.
			transform.rotation = Quaternion.Slerp (transform.rotation, lookingDirection, deltaTime * turnSpeed);
		}
	}
}
