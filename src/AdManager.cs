/*
 * Wraps the MoPub plugin to load and show one banner, one interstitial and one rewarded video
 * unit, choosing test or live Android units from the sandbox flag when the object wakes. Fetch
 * methods send requests, and the MoPub event handlers add each loaded unit to a list that the
 * Has...Ready checks read. Showing an ad empties that list, and most later handlers request a new
 * ad unless debug is set. Interstitials are also gated by the no-ads purchase and a 30-second
 * cooldown measured from lastFSSeenTime. Show counts persist in PlayerPrefs so one-time Tenjin
 * milestones fire once across sessions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken AdManager wins; InAppManager.ApplyNoAds reaches ads
    /// through it.
    /// </summary>
    public static AdManager Instance;

    /// <summary>
    /// Start of the interstitial cooldown. It is reset when an interstitial is dismissed or a
    /// rewarded video closes, and seeded in loadAdUnits for a player who has never seen an
    /// interstitial.
    /// </summary>
    public DateTime lastFSSeenTime;

    const int SecondsBetweenFS = 30;

    /// <summary>
    /// Lifetime show counts read from and written to PlayerPrefs under the two keys below; they
    /// drive the Tenjin milestones.
    /// </summary>
    int fsShownCount, rvShownCount;
    const string k_fsShown = "adsFSShown" ;
    const string k_rvShown = "adsRVShown" ;

    private string[] allRewardedVideoAdUnits;
    private string[] allInterstitialAdUnits;
    private string[] allBannerAdUnits;
    /// <summary>
    /// True between FetchBanners and DestroyBanner; ShowBanner uses it to choose between creating
    /// and revealing the banner.
    /// </summary>
    private bool bannerCreated;
    private string bannerAdUnit;
    private string rewardedVideoAdUnit;
    private string interstitialAdUnit;

    /// <summary>
    /// In debug, FetchAds and ForceAdsLoad stop before requesting, callbacks skip refetching, and a
    /// loaded ad is shown at once.
    /// </summary>
    public bool debug = true;
    /// <summary>
    /// Selects test or live unit IDs in loadAdUnits; change it at runtime only through SetSandbox.
    /// </summary>
    public bool sandbox = true;
    #region iOS Test Ads
    [Header("iOS Test")]
    public string iOSBannerAdUnitSandbox = "YOUR_IOS_TEST_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnitSandbox = "YOUR_IOS_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnitSandbox = "YOUR_IOS_TEST_REWARDED_VIDEO_AD_UNIT_ID";
    #endregion
    #region Android Test Ads
    [Header("Android Test")]
    public string androidBannerAdUnitSandbox = "YOUR_ANDROID_TEST_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnitSandbox = "YOUR_ANDROID_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnitSandbox = "YOUR_ANDROID_TEST_REWARDED_VIDEO_AD_UNIT_ID";
    #endregion
    #region iOS Ads
    [Header("iOS")]
    public string iOSBannerAdUnit = "YOUR_IOS_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnit = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnit = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";
    #endregion
    #region Android Ads
    [Space]
    [Header("Android")]
    public string androidBannerAdUnit = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnit = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnit = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";
    #endregion


    public event Action OnRewardedClosedCallback;
    public event Action onRewardedVideoLoadedEventCallback;
    public event Action OnInterstitialDismissedCallback;

    /// <summary>
    /// The result is negative while lastFSSeenTime lies in the future, as it does right after the
    /// first-launch seeding in loadAdUnits.
    /// </summary>
    private float GetSecondsElapsedSinceLastFS()
    {
        return (float)(System.DateTime.Now - lastFSSeenTime).TotalSeconds;
    
    }


    /// <summary>
    /// Units reported loaded by MoPub and not yet shown; a non-empty list is what counts as ready.
    /// </summary>
    List<string> rewardedVideoAdUnitsLoaded = new List<string>();
    List<string> interstitialAdUnitsLoaded = new List<string>();
    List<MoPubMediationSetting> mediationSettings = new List<MoPubMediationSetting>();
    /// <summary>
    /// One-shot: the reward event invokes it once and then clears it, so a caller must set it again
    /// before each rewarded video.
    /// </summary>
    Action currentRewardedCallback;
    const int InitialSecondsBeforeFS = 60;

    /// <summary>
    /// Gates for the Fetch methods. loadAdUnits sets all three; DeleteBannerAndFS can clear
    /// loadBanner and loadFS after a no-ads purchase.
    /// </summary>
    bool loadBanner, loadFS, loadRV;

    public void SetCurrentRewardedCallback(Action callback)
    {
        currentRewardedCallback = callback;
    }

    /// <summary>
    /// Example: with the no-ads purchase absent, a unit loaded, and the last interstitial dismissed
    /// 25 seconds ago, 25 &lt; 30 gives false; at 30 seconds it gives true.
    /// </summary>
    bool CanShowFS()
    {
        return !InAppManager.HasPurchasedNoAds && HasIntersitialReady() && GetSecondsElapsedSinceLastFS() >= SecondsBetweenFS;
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable, so a disabled manager gets no
    /// MoPub callbacks.
    /// </summary>
    void OnEnable()
    {
        // Listen to all rewarded video events
        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;

        // Listen to all interstitial events
        MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent += onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent += onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissed;

        // Listen to all banner events
        MoPubManager.onAdClickedEvent += onAdClicked;
        MoPubManager.onAdFailedEvent += onAdFailed;
        MoPubManager.onAdLoadedEvent += onAdLoaded;
        MoPubManager.onAdExpandedEvent += onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent += onAdCollapsedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;

        // Remove all events handlers
        MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent -= onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent -= onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent -= onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissed;

        // Remove all events handlers
        MoPubManager.onAdClickedEvent -= onAdClicked;
        MoPubManager.onAdFailedEvent -= onAdFailed;
        MoPubManager.onAdLoadedEvent -= onAdLoaded;
        MoPubManager.onAdExpandedEvent -= onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent -= onAdCollapsedEvent;

        // Only a banner created by FetchBanners is destroyed.
        if (bannerCreated)
        {
            DestroyBanner();
        }
    }

    /// <summary>
    /// Instance is set before loadAdUnits runs, so the unit setup finishes before other scripts'
    /// Start methods use Instance.
    /// </summary>
    void Awake()
    {
        Instance = this;
        loadAdUnits();
    }

    /// <summary>
    /// Builds the unit arrays, registers them with the plugin, resets the fetch flags and restores
    /// show counts. SetSandbox calls it again after MoPub.clearPlugins.
    /// </summary>
    private void loadAdUnits()
    {
        if (sandbox)
        {
            bannerAdUnit = androidBannerAdUnitSandbox;
            rewardedVideoAdUnit = androidRewardedVideoAdUnitSandbox;
            interstitialAdUnit = androidInterstitialAdUnitSandbox;
        }
        else
        {
            bannerAdUnit = androidBannerAdUnit;
            rewardedVideoAdUnit = androidRewardedVideoAdUnit;
            interstitialAdUnit = androidInterstitialAdUnit;
        }

                     // Each array holds exactly one unit, so the loops in the Fetch methods make
                     // one request each.
                     allRewardedVideoAdUnits = new[]
          {
              rewardedVideoAdUnit
          };
        

                     allInterstitialAdUnits = new[]
      {
          interstitialAdUnit
      };

                         allBannerAdUnits = new[]
      {
          bannerAdUnit
      };

        loadBanner = true;
        loadFS = true;
        loadRV = true;

        MoPub.loadRewardedVideoPluginsForAdUnits(allRewardedVideoAdUnits);
        MoPub.loadInterstitialPluginsForAdUnits(allInterstitialAdUnits);
        MoPub.loadBannerPluginsForAdUnits(allBannerAdUnits);

        SetMediationSettings();
        // The array here always holds one entry, so rewarded video initialization runs on every
        // call.
        if (!IsAdUnitArrayNullOrEmpty(allRewardedVideoAdUnits))
        {
            MoPub.initializeRewardedVideo();
        }

        fsShownCount = PlayerPrefs.GetInt(k_fsShown, 0);
        rvShownCount = PlayerPrefs.GetInt(k_rvShown, 0);


        // Example: on first launch lastFSSeenTime becomes now + 30 s, so elapsed time starts at
        // -30 and reaches the 30-second threshold after 60 seconds. Otherwise lastFSSeenTime keeps
        // DateTime's default minimum value, and the cooldown is already met.
        if (fsShownCount == 0)
        {
            // Only first one
            lastFSSeenTime = System.DateTime.Now.AddSeconds(30);
        }

    }

    /// <summary>
    /// loadAdUnits sets all load flags back to true; ClearAds then forgets units loaded under the
    /// old IDs, so nothing is ready until a new fetch completes.
    /// </summary>
    public void SetSandbox(bool value)
    {
        // The shown banner belongs to the old unit, so it goes before the units are replaced.
        DestroyBanner();
        sandbox = value;
        MoPub.clearPlugins();
        loadAdUnits();
        ClearAds();
    }

    void ClearAds()
    {
        interstitialAdUnitsLoaded.Clear();
        rewardedVideoAdUnitsLoaded.Clear();
        DestroyBanner();
        DestroyInterstitial();
    }


    /// <summary>
    /// Rewarded videos are requested on every non-debug call; the banner and fs arguments only
    /// control the other two types.
    /// </summary>
    public void FetchAds(bool banner, bool fs)
    {
        if (debug)
        {
            return;
        }

        if (banner)
            FetchBanners();
        if (fs)
            FetchInterstitials();
        FetchVideos();
    }

    void SetMediationSettings()
    {
        // Chartboost Settings
        MoPubMediationSetting chartboostSettings = new MoPubMediationSetting("Chartboost");
        chartboostSettings.Add("customId", "the-user-id");

        MoPubMediationSetting vungleSettings = new MoPubMediationSetting("Vungle");
        vungleSettings.Add("userId", "the-user-id");
        vungleSettings.Add("cancelDialogBody", "Cancel Body");
        vungleSettings.Add("cancelDialogCloseButton", "Shut it Down");
        vungleSettings.Add("cancelDialogKeepWatchingButton", "Watch On");
        vungleSettings.Add("cancelDialogTitle", "Cancel Title");

        // Rebuilt on every load of the units, so earlier entries are dropped first.
        mediationSettings.Clear();
        mediationSettings.Add(chartboostSettings);
        mediationSettings.Add(vungleSettings);
    }

    /// <summary>
    /// Runs from InAppManager.ApplyNoAds. loadFS is cleared only when an interstitial was loaded at
    /// that moment; if none was loaded, it stays set.
    /// </summary>
    public void DeleteBannerAndFS()
    {
        if (bannerCreated)
        {
            DestroyBanner();
            loadBanner = false;
        }

        if (HasIntersitialReady())
        {
            DestroyInterstitial();
            loadFS = false;
        }
    }

    /// <summary>
    /// Re-enables banner and interstitial loading. It then requests a banner and videos, but no
    /// interstitial.
    /// </summary>
    public void ForceAdsLoad()
    {
        loadBanner = true;
        loadFS = true;
        if (debug)
            return;

        FetchBanners();
        FetchVideos();
    }

    /// <summary>
    /// In the Editor this reports ready without any loaded unit, which matches the Editor path in
    /// ShowRewardedVideo.
    /// </summary>
    public bool HasRewardedVideoReady()
    {
        if (Application.isEditor)
        {
            return true;
        }
        return rewardedVideoAdUnitsLoaded.Count > 0;
    }

    public bool HasIntersitialReady()
    {
        return interstitialAdUnitsLoaded.Count > 0;
    }

    /// <summary>
    /// Returns whether a video was started. In the Editor it calls onRewardedVideoSucceed directly,
    /// and no reward event arrives, so currentRewardedCallback does not run there.
    /// </summary>
    public bool ShowRewardedVideo(string source)
    {
        if (Application.isEditor)
        {
            onRewardedVideoSucceed("1");
            return true;
        }
        if (HasRewardedVideoReady())
        {
            // Show it
            MixpanelManager.Instance.TrackAdEvent("RV shown", source);
            GAManager.Instance.TrackAdShown("rv");
            rvShownCount++;
            PlayerPrefs.SetInt(k_rvShown, rvShownCount);
            // The check is for exactly 5, so the milestone fires once, when the persisted count
            // reaches it.
            if (rvShownCount == 5)
            {
                TenjinManager.Instance.Track5RVShown();
            }
            PassiveGeneration.DisableNextReward();
            // The unit is copied before the list is cleared. Clearing makes HasRewardedVideoReady
            // false until FetchVideos receives a new loaded event.
            var adUnit = rewardedVideoAdUnitsLoaded[0];
            rewardedVideoAdUnitsLoaded.Clear();
            MoPub.showRewardedVideo(adUnit);
            return true;
        }
        else
        {
            MyLog("No rewarded video ready");
            return false;
        }
    }

    /// <summary>
    /// Does nothing but log when CanShowFS is false, whether from the no-ads purchase, no loaded
    /// unit, or the cooldown.
    /// </summary>
    public void ShowInterstitial(string source)
    {
        if (CanShowFS())
        {
            MixpanelManager.Instance.TrackAdEvent("FS shown", source);
            GAManager.Instance.TrackAdShown("fs");
            fsShownCount++;
            PlayerPrefs.SetInt(k_fsShown, fsShownCount);
            if (fsShownCount == 15)
            {
                TenjinManager.Instance.Track15FSShown();
            }
            PassiveGeneration.DisableNextReward();
            // The list is non-empty here because CanShowFS required HasIntersitialReady.
            MyLog("Calling show interstitial on " + interstitialAdUnitsLoaded[0]);
            MoPub.showInterstitialAd(interstitialAdUnitsLoaded[0]);
            interstitialAdUnitsLoaded.Clear();

        }
        else
        {
            MyLog("No interstitial ready");
        }
    }

    /// <summary>
    /// Only forgets the loaded unit locally; nothing is sent to the plugin.
    /// </summary>
    public void DestroyInterstitial()
    {
        interstitialAdUnitsLoaded.Clear();
    }

    /// <summary>
    /// Skipped in the Editor and when loadRV is false. The loaded list is replaced first, so a
    /// stale unit is not reported as ready while new requests are pending.
    /// </summary>
    public void FetchVideos()
    {
        if (Application.isEditor)
            return;

        if (!loadRV)
        {
            return;
        }

        MyLog("FetchVideos");
        rewardedVideoAdUnitsLoaded = new List<string>();
        foreach (string adUnit in allRewardedVideoAdUnits)
        {
            MoPub.requestRewardedVideo(
                adUnit,
                mediationSettings,
                null, 99999, 99999, null);
        }
    }

    /// <summary>
    /// Unlike FetchVideos, this has no Editor check; only loadFS gates it.
    /// </summary>
    public void FetchInterstitials()
    {
        if (!loadFS)
        {
            return;
        }

        MyLog("FetchInterstitials");

        interstitialAdUnitsLoaded = new List<string>();
        foreach (var adUnit in allInterstitialAdUnits)
        {
            // key + HTTP POST value, or string.Empty
            MoPub.requestInterstitialAd(adUnit, string.Empty);
        }
    }

    /// <summary>
    /// bannerCreated is set right after the create calls, before any onAdLoaded callback arrives.
    /// </summary>
    public void FetchBanners()
    {
        if (!loadBanner)
        {
            return;
        }

        MyLog("FetchBanner");

        foreach (var adUnit in allBannerAdUnits)
            MoPub.createBanner(adUnit, MoPubAdPosition.BottomCenter);
        bannerCreated = true;
    }

    /// <summary>
    /// Treats null and zero-length arrays alike.
    /// </summary>
    static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
    {
        return adUnitArray == null || adUnitArray.Length == 0;
    }

    #region Banner Callbacks

    /// <summary>
    /// The first call, and the first after DestroyBanner, creates the banner; later calls only make
    /// it visible.
    /// </summary>
    public void ShowBanner()
    {
        if (!bannerCreated)
        {
            FetchBanners();
        }
        else
        {
            MoPub.showBanner(bannerAdUnit, true);
        }
    }

    /// <summary>
    /// Leaves bannerCreated unchanged, so a later ShowBanner reveals the same banner.
    /// </summary>
    public void HideBanner()
    {
        MoPub.showBanner(bannerAdUnit, false);
    }

    /// <summary>
    /// The plugin is called even when no banner exists; afterwards ShowBanner will create a new
    /// one.
    /// </summary>
    public void DestroyBanner()
    {
        MoPub.destroyBanner(bannerAdUnit);
        bannerCreated = false;
    }

    #endregion

    #region Rewarded Video Callbacks

    /// <summary>
    /// The unit is recorded before the listeners run, so a listener that checks
    /// HasRewardedVideoReady sees true.
    /// </summary>
    public void onRewardedVideoLoadedEvent(string adUnitId)
    {
        MyLog("onRewardedVideoLoadedEvent");
        rewardedVideoAdUnitsLoaded.Add(adUnitId);
        if (onRewardedVideoLoadedEventCallback != null)
        {
            MyLog("onRewardedVideoLoadedEventCallback");
            onRewardedVideoLoadedEventCallback();
        }
        if (debug)
        {
            // The debug path reaches this point without any fetch from this class, because
            // FetchAds returns early in debug.
            ShowRewardedVideo("debug");
        }
    }

    /// <summary>
    /// Subscribed to the shown event, so it requests the next video while the current one plays.
    /// </summary>
    public void onRewardedVideoSucceed(string adUnitId)
    {
        MyLog("onRewardedVideoSucceed");
        if (!debug)
            FetchVideos();
    }


    /// <summary>
    /// Runs the per-show callback set through SetCurrentRewardedCallback and clears it, so the same
    /// reward cannot be granted twice.
    /// </summary>
    public void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData rewardData)
    {
        if (currentRewardedCallback != null)
        {
            currentRewardedCallback();
            currentRewardedCallback = null;
        }
        MyLog("onRewardedVideoReceivedRewardEvent");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoExpired(string adUnitId)
    {
        MyLog("onRewardedVideoExpired");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoFailedToPlay(string adUnitId)
    {
        MyLog("onRewardedVideoFailedToPlay");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoClickedEvent(string adUnitId)
    {
        MyLog("onRewardedVideoClickedEvent : " + adUnitId);
        if (!debug)
            FetchVideos();
    }

    /// <summary>
    /// Resetting lastFSSeenTime here means closing a rewarded video also delays the next
    /// interstitial by the 30-second cooldown.
    /// </summary>
    public void onRewardedVideoClosedEvent(string adUnitId)
    {
        lastFSSeenTime = System.DateTime.Now;
        if (OnRewardedClosedCallback != null)
        {
            OnRewardedClosedCallback();
        }

        MyLog("onRewardedVideoClosedEvent : " + adUnitId);
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoFailedEvent(string errorMsg)
    {
        if (!debug)
            FetchVideos();
    }
    #endregion

    #region Interstitial Callbacks

    /// <summary>
    /// In debug the interstitial is shown right away, but it still has to pass CanShowFS.
    /// </summary>
    public void onInterstitialLoaded(string adUnitId)
    {
        MyLog("onInterstitialLoaded");
        interstitialAdUnitsLoaded.Add(adUnitId);

        if (debug)
        {
            ShowInterstitial("debug");
        }
        
    }

    public void onInterstitialFailed(string errorMsg)
    {
        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialExpired(string adUnitId)
    {
        MyLog("onInterstitialExpired");
        if (!debug)
            FetchInterstitials();
    }

    /// <summary>
    /// ShowInterstitial has already cleared the loaded list, so this request supplies the next ad.
    /// </summary>
    public void onInterstitialShown(string adUnitId)
    {
        MyLog("onInterstitialShown");
        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialClicked(string adUnitId)
    {
        MyLog("onInterstitialClicked");
        TenjinManager.Instance.TrackAdClicked();
        if (!debug)
            FetchInterstitials();
    }

    /// <summary>
    /// Starts the cooldown from dismissal, not from when the ad appeared.
    /// </summary>
    public void onInterstitialDismissed(string adUnitId)
    {
        MyLog("onInterstitialDismissed");
        lastFSSeenTime = System.DateTime.Now;
        if (OnInterstitialDismissedCallback != null)
        {
            OnInterstitialDismissedCallback();
        }
        if (!debug)
            FetchInterstitials();
    }

    #endregion
    #region Ad Callbacks

    public void onAdClicked(string adUnitId)
    {
        MyLog("onAdClicked");
    }

    public void onAdExpandedEvent(string adUnitId)
    {
        MyLog("onAdExpandedEvent");
    }

    public void onAdCollapsedEvent(string adUnitId)
    {
        MyLog("onAdCollapsedEvent");
    }

    /// <summary>
    /// Receives the banner height, not a unit ID; it is only logged here.
    /// </summary>
    public void onAdLoaded(float bannerHeight)
    {
        MyLog("onAdLoaded");
    }

    public void onAdFailed(string adUnitId)
    {
    }
    #endregion

    /// <summary>
    /// Every log line in this class goes through here to DebugText.
    /// </summary>
    void MyLog(string log)
    {

        DebugText.Log(log);
    }
}
