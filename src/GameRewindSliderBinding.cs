/*
 * Ties a drag slider to the recorder's timeline while rewinding. Slider values from 0 to 1 are
 * mapped onto the recorded span and sent to the recorder, and entering the rewind state moves the
 * slider to 1, the latest recorded time.
 */
using GameStateRecording;
using ParkingGame.Traffic_v2;
using ParkingGame.Gameplay;
using UnityEngine;

public class GameRewindSliderBinding : MonoBehaviour
{
    public DragSlider slider;

    /// <summary>
    /// Without a recorder instance nothing is hooked up, so the slider stays unbound.
    /// </summary>
    void Awake()
    {
        if (GameStateRecorder.Instance != null)
        {
            if (slider == null)
            {
                slider = GetComponent<DragSlider>();
            }

            slider.defaultValue = 1f;
            slider.ValueChanged += HandleValueChanged;
            GameStateRecorder.Instance.StateChanged += HandleStateChanged;
        }
    }

    void OnDestroy()
    {
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
        if (slider != null)
        {
            slider.ValueChanged -= HandleValueChanged;
        }
    }

    void HandleStateChanged(GameStateRecorder.RecorderState state)
    {
        if (state == GameStateRecorder.RecorderState.Rewinding)
        {
            slider.SetValue(1f);
        }
    }

    void HandleValueChanged(float sliderValue)
    {
        if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
        {
            float recordingStartTime = GameStateRecorder.Instance.recordingStartTime;
            float recordingDuration = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;

            // Example: start 10, end 30 and slider 0.25 give 10 + 20 × 0.25 = 15 s; slider changes
            // outside rewinding are ignored.
            GameStateRecorder.Instance.SetTime(recordingStartTime + recordingDuration * sliderValue);
        }
    }
}
