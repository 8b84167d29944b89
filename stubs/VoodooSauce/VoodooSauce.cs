// Stands in for the VoodooSauce SDK facade: full-screen ads that pause the app and raise MoPubManager's events, a store that never takes payment, analytics kept in lists.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Voodoo.Sauce.Internal.CrossPromo.Models;

public static class VoodooSauce
{
    public static readonly Dictionary<string, string> ProductPrices = new Dictionary<string, string>();
    public static readonly List<AssetModel> CrossPromoAssets = new List<AssetModel>();
    public static readonly List<(string Name, Dictionary<string, object> Properties)> TrackedEvents = new List<(string, Dictionary<string, object>)>();

    static IPurchaseDelegate purchaseDelegate;
    static bool premium;

    static void Log(string m) { Console.Error.WriteLine("[VoodooSauce] " + m); }

    public static bool IsRewardedVideoAvailable() { return true; }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Log("rewarded video shown");
        UnityEngine.Engine.Pause(true);
        MoPubManager.RaiseRewardedVideoShown(string.Empty);
        MoPubManager.RaiseRewardedVideoClosed(string.Empty);
        UnityEngine.Engine.Pause(false);
        onComplete?.Invoke(true);
        MoPubManager.RaiseRewardedVideoLoaded(string.Empty);
    }

    public static void ShowInterstitial(Action onComplete)
    {
        if (premium) Log("premium: no interstitial");
        else { Log("interstitial shown"); UnityEngine.Engine.Pause(true); MoPubManager.RaiseInterstitialShown(string.Empty); UnityEngine.Engine.Pause(false); }
        onComplete?.Invoke();
    }

    public static void ShowBanner(Action onComplete)
    {
        Log(premium ? "premium: no banner" : "banner shown");
        onComplete?.Invoke();
    }

    public static void TryToShowAppRater() { Log("TryToShowAppRater"); }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate d)
    {
        purchaseDelegate = d;
        d.OnInitializeSuccess();
    }

    public static void Purchase(string productId)
    {
        Log("Purchase " + productId + ": payment declined (no store here)");
        if (purchaseDelegate == null) return;
        purchaseDelegate.OnPurchaseInitiated();
        purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases()
    {
        Log("RestorePurchases: nothing to restore");
        if (purchaseDelegate == null) return;
        purchaseDelegate.OnRestorePurchasesBegin();
        purchaseDelegate.OnRestorePurchasesEnd();
    }

    public static string GetLocalizedProductPrice(string productId)
    {
        return ProductPrices.TryGetValue(productId, out var price) ? price : string.Empty;
    }

    public static bool IsPremium() { return premium; }

    public static void EnablePremium() { premium = true; Log("premium enabled"); }

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> eventProperties)
    {
        TrackedEvents.Add((eventName, eventProperties));
        Log("event " + eventName + (eventProperties == null ? "" : " {" + string.Join(", ", eventProperties) + "}"));
    }

    public static void TrackTenjinCustomEvent(string eventName)
    {
        Log("Tenjin event " + eventName);
    }

    public static string GetPlayerCohort() { return null; }

    public static void ShowGDPRSettings(Action onComplete)
    {
        Log("GDPR settings shown");
        onComplete?.Invoke();
    }

    public static void ShowCrossPromo(Action<AssetModel> onSuccess, Action onFailure)
    {
        if (CrossPromoAssets.Count > 0) onSuccess?.Invoke(CrossPromoAssets[0]);
        else { Log("cross-promo: no asset"); onFailure?.Invoke(); }
    }
}
