/*
 * Exercises the store, ad and analytics paths with no scene. Each test builds the shared services
 * through Services and then adds AdManager or InAppManager. It reads the results from PlayerPrefs
 * counters and from the Calls lists the SDK classes record. The tests cover purchase grants and
 * default prices, and no-ads granted only for a duplicate transaction. They also cover connection
 * listeners leaving with their object, interstitial timing, no-ads blocking ads, and Mixpanel
 * calls for each A/B group.
 */
using System;
using System.Linq;
using mixpanel;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Engine")]
public class ServiceTests : EngineTest
{
    /// <summary>The game-wide services the store and ad paths report to.</summary>
    static void Services()
    {
        // Only its settings are wanted: kept inactive, it is not sent the pause a shown ad makes.
        GameManager game = New<GameManager>();
        game.gameObject.SetActive(false);
        Set(game, "gameSettings", ScriptableObject.CreateInstance<GameSettings>());
        GameManager.Instance = game;
        Asleep<ShopManager>();
        New<ScoreManager>();
        Set(New<TenjinManager>(), "API_KEY", "key");
    }

    AdManager Ads()
    {
        AdManager ads = null;
        Engine.Build(() => { Services(); ads = New<AdManager>(); ads.debug = false; });
        return ads;
    }

    /// <summary>
    /// Reads a PlayerPrefs counter such as "adsFSShown"; a missing key reads 0.
    /// </summary>
    static int Shown(string counter) => PlayerPrefs.GetInt(counter);

    [Fact]
    public void PurchaseDelegateGrantsNothingForAnUnknownProductAndPremiumForNoAds()
    {
        IdleBallsPurchaseDelegate store = null;
        Engine.Build(() => { Services(); store = New<IdleBallsPurchaseDelegate>(); store.currencyProductIDs = new[] { "pack0" }; });
        Step(0.1f);
        // The 0.1 second step lets the store connect before any purchase is handled.
        Assert.True(IdleBallsPurchaseDelegate.StoreConnected);
        // A product id outside currencyProductIDs grants no currency and no premium.
        store.OnPurchaseComplete("com.unknown.pack");
        Assert.Equal(0, Currency);
        Assert.False(VoodooSauce.IsPremium());
        store.OnPurchaseComplete(InAppManager.kProductIDNoAds);
        Assert.True(VoodooSauce.IsPremium());
    }

    InAppManager Store()
    {
        InAppManager iap = null;
        Engine.Build(() => { Services(); New<AdManager>(); iap = New<InAppManager>(); iap.currencyProductIDs = new[] { "pack0" }; });
        return iap;
    }

    [Fact]
    public void InAppPricesHaveDefaultsBeforeTheStoreIsUp()
    {
        // The store controller and extension provider are static and are cleared here, so the
        // prices come from the defaults.
        Set(typeof(InAppManager), "m_StoreController", null);
        Set(typeof(InAppManager), "m_StoreExtensionProvider", null);
        InAppManager iap = Store();
        // No-ads reads "$3.49" and a currency pack reads "n/a" before the store is up.
        Assert.Equal("$3.49", iap.GetProductPrice());
        Assert.Equal("n/a", iap.GetCurrencyPrice(0));
    }

    [Fact]
    public void InAppGrantsNoAdsOnlyForADuplicateNoAdsTransaction()
    {
        InAppManager iap = Store();
        Step(0.1f);
        string receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = "t1", Payload = JsonConvert.SerializeObject(new { json = "{}", signature = "sig" }) });
        // A Google Play receipt whose payload holds a json and a signature, for transaction t1.
        var noAds = new Product(new ProductDefinition(InAppManager.kProductIDNoAds), new ProductMetadata("3,99 €", 3.99m, "EUR"), true, receipt, "t1");

        // Disabled is set before each call, so the checks show that the purchase flow clears it.
        PassiveGeneration.Disabled = true;
        iap.OnPurchaseFailed(noAds, PurchaseFailureReason.PaymentDeclined);
        // A declined payment grants nothing but still clears PassiveGeneration.Disabled.
        Assert.False(InAppManager.HasPurchasedNoAds || PassiveGeneration.Disabled);
        PassiveGeneration.Disabled = true;
        // ProcessPurchase completes for this product without granting no-ads or saving the key.
        Assert.Equal(PurchaseProcessingResult.Complete, iap.ProcessPurchase(new PurchaseEventArgs(noAds)));
        Assert.False(InAppManager.HasPurchasedNoAds || PlayerPrefs.HasKey("HasPurchasedNoAds"));
        Assert.False(PassiveGeneration.Disabled);

        // A DuplicateTransaction failure is the one case here that grants no-ads, saves the key
        // and sends the Tenjin event.
        iap.OnPurchaseFailed(noAds, PurchaseFailureReason.DuplicateTransaction);
        Assert.True(InAppManager.HasPurchasedNoAds && PlayerPrefs.HasKey("HasPurchasedNoAds"));
        Assert.Contains("SendEvent no_ads_purchased", Tenjin.Calls);

        // An Apple receipt carries no payload; no-ads is granted all the same.
        InAppManager.RemoveNoAds();
        InAppManager.LoadPurchases();
        string appleReceipt = JsonConvert.SerializeObject(new { Store = "AppleAppStore", TransactionID = "t2" });
        iap.OnPurchaseFailed(new Product(noAds.definition, noAds.metadata, true, appleReceipt, "t2"), PurchaseFailureReason.DuplicateTransaction);
        Assert.True(InAppManager.HasPurchasedNoAds);
    }

    [Fact]
    public void ConnectionListenersLeaveWithTheirObject()
    {
        InAppManager iap = Store();
        CrossPromoInline promo = null;
        Engine.Build(() =>
        {
            promo = New<CrossPromoInline>();
            Set(promo, "_gameText", promo.gameObject.AddComponent<UnityEngine.UI.Text>());
            Set(promo, "_playBtn", promo.gameObject.AddComponent<UnityEngine.UI.Button>());
        });
        Step(0.1f);
        // Both objects are destroyed after one step. Afterwards neither may remain a target on
        // InternetManager's connection events, and a null event counts as empty.
        UnityEngine.Object.Destroy(iap.gameObject);
        UnityEngine.Object.Destroy(promo.gameObject);
        Step(0.1f);
        foreach (string connection in new[] { "OnInternetConnect", "OnInternetDisconnect" })
            Assert.DoesNotContain(Get<Action>(typeof(InternetManager), connection)?.GetInvocationList() ?? new Delegate[0],
                d => ReferenceEquals(d.Target, iap) || ReferenceEquals(d.Target, promo));
    }

    [Fact]
    public void InterstitialsWaitAMinuteOnAFreshInstallThenThirtySecondsBetween()
    {
        AdManager ads = Ads();
        ads.FetchAds(false, true);
        Assert.True(ads.HasIntersitialReady());
        // The fresh-install wait is a minute: 59 seconds shows nothing, and 2 more, 61 in all,
        // shows the first ad.
        ShowAfter(59, 0);
        ShowAfter(2, 1);

        ads.FetchAds(false, true);
        // After one ad the gap is thirty seconds: 29 is too early and 31 passes.
        ShowAfter(29, 1);
        ShowAfter(2, 2);

        // Moves the last interstitial the given seconds back, asks for one, and counts those shown.
        void ShowAfter(double seconds, int shown)
        {
            // Shifts add up until an ad shows, so 59 then 2 make 61 seconds.
            ads.lastFSSeenTime = ads.lastFSSeenTime.AddSeconds(-seconds);
            ads.ShowInterstitial("test");
            Assert.Equal(shown, Shown("adsFSShown"));
        }
    }

    [Fact]
    public void NoAdsStopsBannersAndInterstitials()
    {
        AdManager ads = Ads();
        int banners = 0;
        Action<float> onBanner = _ => banners++;
        // Banner loads are counted through the loaded event; the handler is removed in finally so
        // later tests don't count.
        MoPubManager.onAdLoadedEvent += onBanner;
        try
        {
            ads.ShowBanner();
            ads.FetchAds(false, true);
            Assert.True(banners == 1 && ads.HasIntersitialReady());
            // ApplyNoAds drops the ready interstitial at once, and a later fetch readies none.
            InAppManager.ApplyNoAds();
            Assert.False(ads.HasIntersitialReady());
            ads.FetchAds(true, true);
            Assert.False(ads.HasIntersitialReady());
            Assert.Equal(1, banners);
            // An interstitial is requested directly and the wait is cleared, so only no-ads can
            // keep it from showing.
            MoPub.requestInterstitialAd(ads.androidInterstitialAdUnitSandbox);
            ads.lastFSSeenTime = DateTime.MinValue;
            ads.ShowInterstitial("test");
            Assert.Equal(0, Shown("adsFSShown"));
        }
        finally { MoPubManager.onAdLoadedEvent -= onBanner; }
    }

    [Fact]
    public void MixpanelSendsEventsOnlyForTrackedGroups()
    {
        Engine.Build(() => New<ScoreManager>());
        // The "No tracking" group unregisters the A/B group and sends no events, so that is the
        // only distinct call.
        PlayerPrefs.SetString("CurrentABTest", "No tracking");
        Mixpanel.Calls.Clear();
        MixpanelManager.InitializeABTest();
        MixpanelManager.Instance.TrackPurchase("pack0");
        MixpanelManager.Instance.TrackAdEvent("RV shown", "test");
        Assert.Equal(new[] { "Unregister AB test group" }, Mixpanel.Calls.Distinct());

        PlayerPrefs.SetString("CurrentABTest", "Control");
        Mixpanel.Calls.Clear();
        MixpanelManager.InitializeABTest();
        MixpanelManager.Instance.TrackPurchase("pack0");
        // A tracked group registers first, then the purchase goes out with its item.
        Assert.Equal(new[] { "Register AB test group = Control", "Track Purchase {Item purchased: pack0}" }, Mixpanel.Calls);
    }
}
