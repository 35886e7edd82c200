// Stand-in for the ad plug-in hub's rewarded videos: no ad is served; the host says whether a video is available and how watching it ends.
using System;

public class VideoAdRequest
{
    public enum VideoAdVariant
    {
        CRASH,
        CURRENCY_REWARD_DOUBLE
    }

    public enum VideoAdOutcome
    {
        Completed,
        Canceled,
        Failed
    }

    /// <summary>Set by the host; no video is available by default.</summary>
    public static bool Available;

    /// <summary>Set by the host: how the next video shown ends.</summary>
    public static VideoAdOutcome Outcome = VideoAdOutcome.Completed;

    public static event Action<VideoAdVariant> VideoAdCycleStarted;
    public static event Action<VideoAdVariant> VideoAdCycleCompleted;
    public static event Action<VideoAdVariant> VideoAdCycleCanceled;
    public static event Action<VideoAdVariant> VideoAdCycleFailed;

    public static bool IsVideoAdAvailable(VideoAdVariant variant)
    {
        return Available;
    }

    /// <summary>Shows a video at once: the cycle starts and ends with the host's outcome (failed when none is available).</summary>
    public static void ShowVideoAd(VideoAdVariant variant)
    {
        VideoAdCycleStarted?.Invoke(variant);
        Action<VideoAdVariant> end = !Available || Outcome == VideoAdOutcome.Failed ? VideoAdCycleFailed
            : Outcome == VideoAdOutcome.Canceled ? VideoAdCycleCanceled : VideoAdCycleCompleted;
        end?.Invoke(variant);
    }
}
