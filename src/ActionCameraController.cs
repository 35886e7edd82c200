using System.Collections;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>
/// The action camera of trials levels: while it is on it watches the vehicle from where a trigger
/// put it, in place of the car camera.
/// </summary>
public class ActionCameraController : MonoBehaviour
{
    public static ActionCameraController Instance { get; private set; }

    public Camera cam;

    /// <summary>
    /// The vehicle must be faster than this for an in-trigger to turn the action camera on.
    /// </summary>
    public float minSpeedForActionCamTrigger = 10f;

    /// <summary>
    /// Seconds the action camera keeps watching after it is told to go off, unless at once.
    /// </summary>
    public float returnDelay = 1f;

    void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        if (cam.enabled)
        {
            cam.transform.LookAt(GameManager.Instance.Vehicle.transform.position);
        }
    }

    public void ActivateActionCam()
    {
        StopAllCoroutines();
        SetActionCamOn(true);
    }

    public void DisactivateActionCam(bool immediately)
    {
        StopAllCoroutines();
        if (immediately)
        {
            SetActionCamOn(false);
        }
        else
        {
            StartCoroutine(DisactivateAfterDelay());
        }
    }

    IEnumerator DisactivateAfterDelay()
    {
        yield return new WaitForSeconds(returnDelay);
        SetActionCamOn(false);
    }

    void SetActionCamOn(bool on)
    {
        cam.enabled = on;
        CameraSettingsManager.Instance.CarCamera.camera.enabled = !on;
    }
}
