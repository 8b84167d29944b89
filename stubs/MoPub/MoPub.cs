// Stands in for the MoPub ads SDK: requested units load at once, shown units pause the app while they raise MoPubManager's events.
using System;
using System.Collections.Generic;

public enum MoPubAdPosition { BottomCenter }

public class MoPubMediationSetting : Dictionary<string, object>
{
    public MoPubMediationSetting(string adVendor) { Add("adVendor", adVendor); }
}

public static class MoPub
{
    static readonly HashSet<string> interstitialsLoaded = new HashSet<string>();
    static readonly HashSet<string> rewardedVideosLoaded = new HashSet<string>();

    static void Log(string m) { Console.Error.WriteLine("[MoPub] " + m); }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { Log("rewarded video plugins: " + string.Join(", ", adUnitIds)); }
    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds) { Log("interstitial plugins: " + string.Join(", ", adUnitIds)); }
    public static void loadBannerPluginsForAdUnits(string[] adUnitIds) { Log("banner plugins: " + string.Join(", ", adUnitIds)); }
    public static void clearPlugins() { Log("clearPlugins"); }
    public static void initializeRewardedVideo() { Log("initializeRewardedVideo"); }

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Log("createBanner " + adUnitId + " at " + position);
        // The banner always reports a height of 0 here, where MoPub passes the loaded banner's
        // real height.
        MoPubManager.RaiseAdLoaded(0f);
    }

    public static void showBanner(string adUnitId, bool shouldShow) { Log("showBanner " + adUnitId + " " + shouldShow); }

    public static void destroyBanner(string adUnitId) { Log("destroyBanner " + adUnitId); }

    public static void requestInterstitialAd(string adUnitId, string keywords = "")
    {
        interstitialsLoaded.Add(adUnitId);
        MoPubManager.RaiseInterstitialLoaded(adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        if (!interstitialsLoaded.Remove(adUnitId)) { Log("interstitial not loaded: " + adUnitId); MoPubManager.RaiseInterstitialFailed(adUnitId); return; }
        Log("interstitial shown " + adUnitId);
        UnityEngine.Engine.Pause(true);
        MoPubManager.RaiseInterstitialShown(adUnitId);
        MoPubManager.RaiseInterstitialDismissed(adUnitId);
        UnityEngine.Engine.Pause(false);
    }

    /// <summary>
    /// Mediation settings, keywords, location and customer id are ignored here, while MoPub sends
    /// them with the ad request.
    /// </summary>
    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings, string keywords, double latitude, double longitude, string customerId)
    {
        rewardedVideosLoaded.Add(adUnitId);
        MoPubManager.RaiseRewardedVideoLoaded(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        if (!rewardedVideosLoaded.Remove(adUnitId)) { Log("rewarded video not loaded: " + adUnitId); MoPubManager.RaiseRewardedVideoFailedToPlay(adUnitId, "not loaded"); return; }
        Log("rewarded video shown " + adUnitId);
        UnityEngine.Engine.Pause(true);
        MoPubManager.RaiseRewardedVideoShown(adUnitId);
        MoPubManager.RaiseRewardedVideoReceivedReward(new MoPubManager.RewardedVideoData());
        MoPubManager.RaiseRewardedVideoClosed(adUnitId);
        UnityEngine.Engine.Pause(false);
    }
}
