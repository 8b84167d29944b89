// Stands in for MoPub's event hub: both event families the game subscribes to, raised in pairs.
using System;

public class MoPubManager
{
    public class RewardedVideoData { }

    public static event Action<float> onAdLoadedEvent;
    /// <summary>
    /// These click, expand, collapse, failure and expiry events can be subscribed to, but nothing
    /// in this stub ever raises them, unlike MoPub, which fires them as ads reach those states.
    /// </summary>
    public static event Action<string> onAdFailedEvent, onAdClickedEvent, onAdExpandedEvent, onAdCollapsedEvent;
    public static event Action<string> onInterstitialLoadedEvent, onInterstitialFailedEvent, onInterstitialExpiredEvent,
        onInterstitialShownEvent, onInterstitialClickedEvent, onInterstitialDismissedEvent;
    public static event Action<string> onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent, onRewardedVideoExpiredEvent,
        onRewardedVideoShownEvent, onRewardedVideoClickedEvent, onRewardedVideoFailedToPlayEvent, onRewardedVideoClosedEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    public static event Action<string> OnInterstitialShownEvent, OnRewardedVideoLoadedEvent, OnRewardedVideoShownEvent,
        OnRewardedVideoClosedEvent, OnRewardedVideoExpiredEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;

    internal static void RaiseAdLoaded(float height) { onAdLoadedEvent?.Invoke(height); }
    internal static void RaiseInterstitialLoaded(string id) { onInterstitialLoadedEvent?.Invoke(id); }
    internal static void RaiseInterstitialFailed(string id) { onInterstitialFailedEvent?.Invoke(id); }
    internal static void RaiseInterstitialShown(string id) { onInterstitialShownEvent?.Invoke(id); OnInterstitialShownEvent?.Invoke(id); }
    internal static void RaiseInterstitialDismissed(string id) { onInterstitialDismissedEvent?.Invoke(id); }
    internal static void RaiseRewardedVideoLoaded(string id) { onRewardedVideoLoadedEvent?.Invoke(id); OnRewardedVideoLoadedEvent?.Invoke(id); }
    internal static void RaiseRewardedVideoShown(string id) { onRewardedVideoShownEvent?.Invoke(id); OnRewardedVideoShownEvent?.Invoke(id); }
    internal static void RaiseRewardedVideoReceivedReward(RewardedVideoData data) { onRewardedVideoReceivedRewardEvent?.Invoke(data); }
    internal static void RaiseRewardedVideoClosed(string id) { onRewardedVideoClosedEvent?.Invoke(id); OnRewardedVideoClosedEvent?.Invoke(id); }
    internal static void RaiseRewardedVideoFailedToPlay(string id, string error) { onRewardedVideoFailedToPlayEvent?.Invoke(id); OnRewardedVideoFailedToPlayEvent?.Invoke(id, error); }
}
