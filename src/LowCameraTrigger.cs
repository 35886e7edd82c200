/*
 * Forwards trigger enter and exit events to the scene's LowCameraTriggerManager, handing over this
 * trigger's own pitch angle on entry, and stores that angle among the level element's saved
 * parameters under the key "LowPitchAngle".
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Levels;

[RequireComponent(typeof (Collider))]
public class LowCameraTrigger : NestedLevelElement
{
	public int lowPitchAngle = 20;
	public int LowPitchAngle { get { return lowPitchAngle; } set { lowPitchAngle = value; } }
	
	private void OnTriggerEnter(Collider collider)
	{
		if(LowCameraTriggerManager.Instance != null)
		{
			LowCameraTriggerManager.Instance.OnTriggerEnterr(collider, lowPitchAngle);
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if(LowCameraTriggerManager.Instance != null)
		{
			LowCameraTriggerManager.Instance.OnTriggerExit(collider);
		}
	}

	protected override void ElementParametersSaving ()
	{
		base.ElementParametersSaving ();
		SaveCoreParameters();
	}

	protected override void ElementParametersLoaded ()
	{
		base.ElementParametersLoaded ();
		LoadCoreParameters();
	}

	void SaveCoreParameters()
	{
		if (elementParameters == null)
		{
			// Creates the dictionary when none exists yet, so saving works even if nothing was
			// loaded first.
			elementParameters = new Dictionary<object, object> ();
		}
		
		elementParameters ["LowPitchAngle"] = LowPitchAngle;
	}
	
	void LoadCoreParameters()
	{
		// The stored value is unboxed straight to int, which matches what SaveCoreParameters
		// writes.
		LowPitchAngle = (int)elementParameters ["LowPitchAngle"];
	}
}
