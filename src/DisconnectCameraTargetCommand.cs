/*
 * A toggle button that freezes the car camera by pointing it at a temporary transform holding a
 * copy of its target's pose. Pressing again restores the previous target. A game restart, or the
 * recorder entering the Recording state, also restores the target and resets the button to Up.
 * Setup runs only when the app is initialized and online.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using UnityEngine;


public class DisconnectCameraTargetCommand : MonoBehaviour
{
    public Button button;
    float lastTime = 0;
    Vector3 tmpPosition;
    Transform tmpTransform;
    Transform lastTarget;
    bool isConnected = true;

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

                // Event binding and creation of the temporary transform happen only on this path,
                // so offline or before initialization the button does nothing.
                Init();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    void Init()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart += HandleGameRestarted;
        }

        if (button == null)
        {
            button = GetComponent<Button>();
        }

        button.ButtonUp += HandleButtonUp;
        GameStateRecorder.Instance.StateChanged += OnStateChange;
        tmpTransform = new GameObject("TMPDisconnectTarget").transform;
    }

    void HandleGameRestarted()
    {
        isConnected = true;
        CameraSettingsManager.Instance.isInLockedState = false;
        if (CameraSettingsManager.Instance.CarCamera.target == tmpTransform)
        {
            CameraSettingsManager.Instance.CarCamera.target = lastTarget;
        }
        button.buttonState = Button.ButtonState.Up;
    }


    void OnStateChange(GameStateRecorder.RecorderState state)
    {
        // Starting a recording reconnects the camera and resets the button, just as a restart
        // does.
        if (state == GameStateRecorder.RecorderState.Recording && CameraSettingsManager.Instance.CarCamera.target == tmpTransform)
        {
            CameraSettingsManager.Instance.CarCamera.target = lastTarget;
            isConnected = true;
            CameraSettingsManager.Instance.isInLockedState = false;
            button.buttonState = Button.ButtonState.Up;
        }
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
        isConnected = !isConnected;

        CameraSettingsManager.Instance.isInLockedState = !isConnected;
        if (CameraSettingsManager.Instance.CarCamera.target != tmpTransform)
        {
            // The temporary transform is never stored as lastTarget, so toggling keeps the
            // original target. The first press saves the car target and switches to the copy; the
            // second finds the copy in place and restores the saved target.
            lastTarget = CameraSettingsManager.Instance.CarCamera.target;
        }
        DisablePosition();
    }

    void DisablePosition()
    {
        // The copy is taken on every press, so a freeze holds the target's pose at that moment.
        tmpTransform.position = CameraSettingsManager.Instance.CarCamera.target.position;
        tmpTransform.rotation = CameraSettingsManager.Instance.CarCamera.target.rotation;
        if (!isConnected)
        {
            CameraSettingsManager.Instance.CarCamera.target = tmpTransform;
        }
        else
        {
            CameraSettingsManager.Instance.CarCamera.target = lastTarget;
        }
    }
}
