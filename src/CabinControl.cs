/*
 * Each frame, yaws the front cabin about its local up axis by an angle that builds while steering
 * input is held and eases back to zero once it is released, both scaled by forward speed; Start
 * must first find the parent components that Update reads.
 */
using UnityEngine;

public class CabinControl : MonoBehaviour { 
	Rigidbody body;
	public Transform frontCabin, rearCabin;
	
	[HideInInspector]
	public float cabinAngle;

	CarDynamics carDynamics;
	CarController carController;
	Axles axles;

	// Use this for initialization
	void Start () {
	
		body=GetComponentInParent<Rigidbody>();
		axles=GetComponentInParent<Axles>();
		carController = GetComponentInParent<CarController>();
		carDynamics=GetComponentInParent<CarDynamics>();
	}

	float maxAngle=40;
	public float rotationSpeed=5;
	public float rotationMinVelo=5;
	float steerStrength;
	// Update is called once per frame
	void Update () {
		// Forward speed over rotationMinVelo, clamped to 0..1; at 2.5 m/s with rotationMinVelo 5
		// this gives 0.5.
		float velofactor=Mathf.Clamp01(Mathf.Abs(Vector3.Dot(transform.forward, body.velocity))/rotationMinVelo);
		if(carController.steerInput!=0){
			steerStrength += Mathf.Abs(carController.steerInput) * Time.deltaTime;
			// The clamp puts steerStrength at 0.9 or more from the first frame of input.
			steerStrength = Mathf.Clamp (steerStrength, 0.9f, 1f);

			// With full input above rotationMinVelo, each frame adds 4.5 to 5 degrees at
			// rotationSpeed 5.
			cabinAngle += velofactor * steerStrength * rotationSpeed * carController.steerInput;

		}
		
		else {
			steerStrength = 0;
			// Skipped while the game is paused.
			if(Time.timeScale>0){
				cabinAngle = Mathf.Lerp (cabinAngle, 0, velofactor * Time.deltaTime * Time.timeScale * carController.steerTime);
			}

		}

					
		if (cabinAngle >= maxAngle) {
			cabinAngle = maxAngle;
		}

		if (cabinAngle <= -maxAngle) {
			cabinAngle= -maxAngle;
		}
		
		Debug.Log ("cabinAngle="+cabinAngle);
		cabinAngle = Mathf.Clamp (cabinAngle,-maxAngle, maxAngle);
		Vector3 frontAxleCenter = (axles.frontAxle.leftWheel.transform.position + axles.frontAxle.rightWheel.transform.position)*0.5f;
		Vector3 rearAxleCenter = (axles.rearAxle.leftWheel.transform.position + axles.rearAxle.rightWheel.transform.position)*0.5f;
		
		// The clamped angle stays within plus or minus 40 degrees.
		frontCabin.localRotation = Quaternion.Euler(Vector3.up*cabinAngle);


		
	}
}
