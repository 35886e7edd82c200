using System;
using UnityEngine;

/// <summary>
/// A button whose release counts only once its condition is met: releasing the Button on this
/// object shows a video ad, and ButtonUp is raised when the video has been watched to the end.
/// </summary>
[RequireComponent(typeof(Button))]
public class ConditionalButton : MonoBehaviour
{
    public VideoAdRequest.VideoAdVariant videoAdVariant;

    public event Action<Button> ButtonUp = delegate { };

    private Button pressedButton;

    void Awake()
    {
        GetComponent<Button>().ButtonUp += HandleButtonUp;
        VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCycleCompleted;
    }

    void OnDestroy()
    {
        VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
    }

    void HandleButtonUp(Button button)
    {
        pressedButton = button;
        VideoAdRequest.ShowVideoAd(videoAdVariant);
    }

    void HandleVideoAdCycleCompleted(VideoAdRequest.VideoAdVariant variant)
    {
        if (pressedButton != null && variant == videoAdVariant)
        {
            Button button = pressedButton;
            pressedButton = null;
            ButtonUp(button);
        }
    }
}
