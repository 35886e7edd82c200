/*
 * Lowers the car camera while the vehicle is inside a low-camera trigger and raises it again
 * afterwards. Entering starts CamLowAnim, which eases pitch down to the trigger's angle and yaw to
 * zero. Exiting starts CamUpAnim, which eases pitch back to a default captured when a vehicle
 * loads. A restart or a lost crash instead clears the flags and snaps the camera to the back
 * position. Start must run before any trigger fires, because it fetches the camera there.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;


public class LowCameraTriggerManager : MonoBehaviour
{
	private static LowCameraTriggerManager instance;
	public static LowCameraTriggerManager Instance		// Singleton
	{
		get 
		{
			if (instance == null)
			{
				// The scene is searched only while no instance is cached, so callers still get
				// null when no manager exists.
				instance = FindObjectOfType(typeof(LowCameraTriggerManager)) as LowCameraTriggerManager;
			}
			return instance;
		}
	}
	
	private CarCameras cam;
	private bool triggered;
	private bool animRun;
	private bool wasFinish;
	private bool camUpAnimRunning;
	
	/// <summary>
	/// Only colliders on this layer start or end the camera movement.
	/// </summary>
	private int vehicleLayer = 15;
	private int lowPitchAngle = 20;
	private float defPitch = 25;
	
	private void OnDestroy()
	{
		if(GameManager.Instance != null)
		{
			GameManager.Instance.GameRestart -= GameManager_Instance_GameRestart;
			GameManager.Instance.VehicleLoaded -= GameManager_Instance_VehicleLoaded;
		}
		
		if(CrashHandling.Instance != null)
		{
			CrashHandling.Instance.ShouldGameEnd -= CrashHandling_Instance_ShouldGameEnd;
		}
	}
	
	void Start()
	{
		cam = CameraSettingsManager.Instance.CarCamera;
		GameManager.Instance.GameRestart += GameManager_Instance_GameRestart;
		GameManager.Instance.VehicleLoaded += GameManager_Instance_VehicleLoaded;
		CrashHandling.Instance.ShouldGameEnd += CrashHandling_Instance_ShouldGameEnd;
	}

	void GameManager_Instance_VehicleLoaded ()
	{
		// For example, a camera pitch of 30 gives 25 and a pitch of 18 gives 20.
		defPitch = Mathf.Clamp(cam.pitchAngle, 20, 25);
	}

	void CrashHandling_Instance_ShouldGameEnd (CrashHandling.CrashHandlingResult result)
	{
		if(result == CrashHandling.CrashHandlingResult.Lose)
		{
			FinishAction(true);
		}
	}

	void GameManager_Instance_GameRestart ()
	{
		FinishAction(true);
	}
	
	public void OnTriggerEnterr(Collider collider, int lowPitchAnglee)
	{
		// The angle is updated even while lowering, so a running CamLowAnim heads for the newest
		// trigger's angle.
		lowPitchAngle = lowPitchAnglee;
		if(!animRun)
		{
			StartAnim(collider);
		}
	}
	
	public void OnTriggerExit(Collider collider)
	{
		// wasFinish allows one exit per descent, and only CamLowAnim clears it.
		if (collider.gameObject.layer == vehicleLayer && !wasFinish)
		{
			wasFinish = true;
			FinishAction(false);
		}
	}
	
	private IEnumerator CamLowAnim()
	{
		wasFinish = false;
		animRun = true;
		while(animRun)
		{
			cam.yawAngle = Mathf.Lerp(cam.yawAngle, 0, Time.deltaTime*2);
			cam.pitchAngle = Mathf.Lerp(cam.pitchAngle, lowPitchAngle, Time.deltaTime);
			// Rounding stops the asymptotic lerp near the target: with a target of 20, a pitch of
			// 20.4 rounds to 20 and ends the loop.
			if(Mathf.RoundToInt(cam.pitchAngle) <= lowPitchAngle)
			{
				animRun = false;
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void StartAnim(Collider collider)
	{
		if(collider.gameObject.layer == vehicleLayer && !triggered)
		{
			// Clearing this ends any running CamUpAnim at its next loop check.
			camUpAnimRunning = false;
			triggered = true;
			if(!animRun)
			{
				StartCoroutine("CamLowAnim");
			}
		}
	}
	
	private void FinishAction(bool fast)
	{
		triggered = false;
		animRun = false;
		if(fast)
		{
			CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativeCameraPosition.Back);
		}
		else
		{
			StartCoroutine("CamUpAnim");
		}
	}
	
	private IEnumerator CamUpAnim()
	{
		camUpAnimRunning = true;
		yield return new WaitForEndOfFrame();
		while(camUpAnimRunning)
		{
			cam.yawAngle = Mathf.Lerp(cam.yawAngle, 0, Time.deltaTime*1.5f);
			// The target sits 0.1 above defPitch so the lerp can reach defPitch and pass the stop
			// check: with defPitch 25 it aims at 25.1.
			cam.pitchAngle = Mathf.Lerp(cam.pitchAngle, defPitch+0.1f, Time.deltaTime*1.5f);
			
			if(cam.pitchAngle >= defPitch)
			{
				camUpAnimRunning = false;
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
}
