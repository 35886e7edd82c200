using UnityEngine;

public class SideScrollerCamera : MonoBehaviour
{
	// Set a target
	public GameObject target;

	// The target will be followed by camera
	// While maintaining this offset
	// 'offset' in a relative position through the x-z axis
	public float distance = 10.0f;
	// and a certain height along the y axis
	public float height = 10.0f;


	// Use this for initialization
	void Start ()
	{
		UpdateCamera ();
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		// LateUpdate runs after the target has moved this frame, so the camera does not trail one
		// frame behind.
		UpdateCamera ();
	}


	void UpdateCamera()
	{
		if (target == null)
			return;
		this.transform.position = new Vector3
			(target.transform.position.x,
			 target.transform.position.y + height,
			 target.transform.position.z - distance);

		// The offset is fixed in world space, so the camera never turns with the target.
		this.transform.rotation = Quaternion.LookRotation (target.transform.position - this.transform.position);
	}
}
