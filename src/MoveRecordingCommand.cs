/*
 * Button handler that moves the recorded game time. In the normal mode, holding the button runs
 * ChangeValue, which steps the recorder's time forward or back by real elapsed time until the
 * button is released. With PlayWithDisableGUI set, a press instead unpauses audio and runs
 * IncreaseValue, which plays the recording forward until its end or an audio pause. Both loops
 * keep an optional drag slider in step without raising its change event.
 */
using System.Collections;
using GameStateRecording;
using UnityEngine;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Audio;

public class MoveRecordingCommand : MonoBehaviour
{
    public Direction direction;
    public DragSlider dragSlider;
    public float moveSpeed;
    public bool StateWithFirstUsing = false;

    private bool CanPoping = true;
    private bool running;

    private float lastTime;

    public Button button;       //use this members to manualy assign button when use instantiating!
    public Poping buttonToPop;

    public bool PlayWithDisableGUI = false;

    private float CameraFarClipTMP;

    void Awake()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        button.ButtonDown += HandleButtonDown;
        button.ButtonUp += HandleButtonUp;
        button.ButtonCancel += HandleButtonUp;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart += handleGameRestarted;
        }

        // In playback mode the object stays visible only when the app is initialized, the network
        // is reachable and the remote flag allows it. Offline it is hidden, and before
        // initialization it is left as it is.
        if (PlayWithDisableGUI)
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
        }
    }

    void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    void OnDestroy()
    {
        if (button != null)
        {
            button.ButtonDown -= HandleButtonDown;
            button.ButtonUp -= HandleButtonUp;
            button.ButtonCancel -= HandleButtonUp;
        }
    }

    /// <summary>
    /// StopCoroutine with a name string stops coroutines started under that same name, which is how
    /// both loops here are started.
    /// </summary>
    void handleGameRestarted()
    {
        StopCoroutine("IncreaseValue");
    }

    /// <summary>
    /// In playback mode a release leaves playback running; only the normal mode stops on release.
    /// </summary>
    void HandleButtonUp(Button obj)
    {
        if (!PlayWithDisableGUI)
        {
            running = false;
            StopCoroutine("ChangeValue");
        }
    }

    void HandleButtonDown(Button obj)
    {
        if (!PlayWithDisableGUI)
        {
            running = true;
            // Stops the linked pulse and resets its scale to 1.
            if(buttonToPop != null)
                buttonToPop.SetBool(false);
            StartCoroutine("ChangeValue");
        }
        else
        {
            running = true;
            if (AudioManager.Instance != null)
                AudioManager.Instance.Pause = false;
            StartCoroutine("IncreaseValue");
        }
    }

    IEnumerator ChangeValue()
    {
        lastTime = Time.realtimeSinceStartup;

        int directionVal = (int)direction;

        while (running)
        {
            // The time moves on from the current elapsed time by the span since the last frame.
            // Example: moveSpeed 2, direction -1, 0.5 s held moves it 1 s back.
            GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + moveSpeed * directionVal * (Time.realtimeSinceStartup - lastTime));
            lastTime = Time.realtimeSinceStartup;

            if (dragSlider != null)
            {
                float recordingStartTime = GameStateRecorder.Instance.recordingStartTime;
                float recordingDuration = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;

                // The slider shows elapsed time as a fraction of the recording: start 10, end 30
                // and elapsed 20 give 0.5. A zero-length recording is skipped so there is no
                // division by zero.
                if (recordingDuration > 0f)
                {
                    float recordedElapsedTime = GameManager.Instance.ElapsedTime - recordingStartTime;
                    dragSlider.SetValueWithoutEvent(recordedElapsedTime / recordingDuration);
                }
            }

            yield return null;
        }

        lastTime = Time.realtimeSinceStartup;
    }

    IEnumerator IncreaseValue()
    {
        lastTime = Time.realtimeSinceStartup;

        int directionVal = (int)direction;

        // Drag camera is disabled and the far clip widened to 400 for playback; both are restored
        // when the loop ends.
        DragObserver.Instance.Cam.enabled = false;
        CameraFarClipTMP = CameraSettingsManager.Instance.CarCamera.camera.farClipPlane;
        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = 400;

        while (running)
        {
            if (AudioManager.Instance == null || !AudioManager.Instance.Pause)
            {
                // Advances 0.02 s per frame regardless of real time, so the playback speed follows
                // the frame rate: at 50 frames per second, one recorded second plays per real
                // second.
                GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + 0.02f);

                if (dragSlider != null)
                {
                    float recordingStartTime = GameStateRecorder.Instance.recordingStartTime;
                    float recordingDuration = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;

                    if (recordingDuration > 0f)
                    {
                        float recordedElapsedTime = GameManager.Instance.ElapsedTime - recordingStartTime;
                        dragSlider.SetValueWithoutEvent(recordedElapsedTime / recordingDuration);

                        // Reaching the end of the recording stops the loop. Without a drag slider
                        // this check is skipped, and the loop ends only on an audio pause or when
                        // it is stopped.
                        if (recordedElapsedTime >= recordingDuration)
                        {
                            running = false;
                        }
                    }
                }
            }
            else
            {
                // An audio pause ends playback; the far clip plane and the drag camera are restored
                // below.
                break;
            }

            yield return null;
        }

        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = CameraFarClipTMP;
        
        // Audio is paused again once playback ends, whether it reached the end or was paused.
        if (AudioManager.Instance != null)
            AudioManager.Instance.Pause = true;

        DragObserver.Instance.Cam.enabled = true;

        lastTime = Time.realtimeSinceStartup;
    }
}
