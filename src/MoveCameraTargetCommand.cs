/*
 * While its button is held, shifts the car camera's target by 0.05 units per frame along one
 * signed axis; with the none axis it pins the target to the vehicle's position instead. A press
 * starts a per-frame loop. Release or cancel clears running and stops the loop, and a game restart
 * stops it too. Visibility depends on being initialized, online and the remote flag.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using UnityEngine;
using System.Collections;

public class MoveCameraTargetCommand : MonoBehaviour
{
    public Button button;
    public Direction direction;
    public CameraDirectionAxis ButtonAxis;
    public float moveSpeed;
    public bool running;
    float lastTime = 0;
    Vector3 tmpPosition;
    Vector3 tmp = new Vector3 ();

    /// <summary>
    /// Hide the button when offline, otherwise show it as the remote flag allows.
    /// </summary>
    void Awake()
    {
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                HandlePluginManagerIsReady();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        // Binding happens whatever the visibility check above decided, so a hidden button still
        // has its handlers attached.
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        button.ButtonUp += HandleButtonUp;
        button.ButtonDown += HandleButtonDown;
        // Cancel is handled like release, so an interrupted press does not keep moving the target.
        button.ButtonCancel += HandleButtonUp;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart += handleGameRestarted;
        }
    }
    void handleGameRestarted()
    {
        // Only the loop stops here; running keeps its value until the next release.
        StopCoroutine("MoveCoroutine");
    }

    /// <summary>
    /// Check plugin flags and then see if we should show this objects
    /// </summary>
    void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    void HandleButtonUp(Button obj)
    {
        running = false;

        StopCoroutine("MoveCoroutine");
    }

    void HandleButtonDown(Button obj)
    {
        running = true;
        // Started by name so the string-based StopCoroutine calls can stop it.
        StartCoroutine("MoveCoroutine");
    }

    IEnumerator MoveCoroutine()
    {
        // Moves one step per rendered frame, so speed follows frame rate: at 60 fps a held button
        // moves the target 3 units a second.
        while (running)
        {
            PosOffset(ButtonAxis);
            yield return null;
        }
    }
    public void PosOffset(CameraDirectionAxis axis)
    {
        switch (axis)
        {
            case CameraDirectionAxis.Plus_X_Axis:
                // The signed cases change the target's position relative to its parent. Plus_X
                // turns (1, 2, 3) into (1.05, 2, 3).
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x + 0.05f, tmpPosition.y, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;

            case CameraDirectionAxis.Plus_Y_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y + 0.05f, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Plus_Z_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z + 0.05f);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_X_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x - 0.05f, tmpPosition.y, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_Y_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y - 0.05f, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_Z_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z - 0.05f);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.none:
                // The none axis sets the world position instead, snapping the target to the
                // vehicle on every frame the button is held.
                CameraSettingsManager.Instance.CarCamera.target.position = GameManager.Instance.Vehicle.transform.position;
                break;
        }
    }
}
