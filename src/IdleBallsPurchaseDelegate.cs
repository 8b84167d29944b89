/*
 * Receives store callbacks after registering itself with VoodooSauce in Awake, and turns them into
 * game effects. The no-ads product enables premium, and listed currency products are credited
 * through ShopManager. Passive generation is paused while a purchase or restore is in progress.
 * The static price and buy helpers go through the single instance, so they need Awake to have run.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Linq;

public class IdleBallsPurchaseDelegate : MonoBehaviour, IPurchaseDelegate {

    private static IdleBallsPurchaseDelegate instance = null;

    // Serialized
    [SerializeField] public string[] currencyProductIDs;

    // SaveKeys
    const string k_HasPurchasedNoAds = "HasPurchasedNoAds";

    // Store
    static string kProductIDNoAds = "com.voodoo.idleballs.iap.noads";
    static UnityEngine.Purchasing.ProductCollection productCollection;
    public static bool StoreConnected;

    public static event Action OnStoreConnect;

    void Awake() {
        instance = this;
        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    void Start() {
        // A saved flag under this key grants premium once and is then deleted, so the check does
        // not repeat.
        if(PlayerPrefs.HasKey(k_HasPurchasedNoAds)) {
            VoodooSauce.EnablePremium();
            PlayerPrefs.DeleteKey(k_HasPurchasedNoAds);
        }
    }
    #region IPurchaseDelegate implementation

    public void OnInitializeSuccess() {
        StoreConnected = true;
        // Listeners that subscribe later miss this event, but StoreConnected still reports the
        // state.
        if(OnStoreConnect != null) {
            OnStoreConnect.Invoke();
        }
    }

    public void OnInitializeFailure(InitializationFailureReason reason) {
        StoreConnected = false;
    }

    public void OnPurchaseComplete(string productId) {
        // Requires an exact, case-sensitive match on the product id.
        if(string.Equals(productId, kProductIDNoAds, System.StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            VoodooSauce.EnablePremium();
        } else if(currencyProductIDs.Contains(productId)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Currency Product: '{0}'", productId));
            ProcessCurrency(productId);
        } else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
        }

        // Generation resumes whatever the outcome, including an unrecognized product.
        PassiveGeneration.Disabled = false;
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason) {
        PassiveGeneration.Disabled = false;
    }

    public void OnPurchaseInitiated() {
        // Stays paused from the start of a purchase until OnPurchaseComplete or OnPurchaseFailure.
        PassiveGeneration.Disabled = true;
    }

    public void OnRestorePurchasesBegin() {
        PassiveGeneration.Disabled = true;
    }

    public void OnRestorePurchasesEnd() {
        PassiveGeneration.Disabled = false;
    }

    #endregion //IPurchaseDelegate

    public static string GetNoAdsPrice() {
        return VoodooSauce.GetLocalizedProductPrice(kProductIDNoAds);
    }

    public static string GetCurrencyPrice(int index) {
        return VoodooSauce.GetLocalizedProductPrice(instance.currencyProductIDs[index]);
    }

    public static void BuyNoAds() {
        if(Debug.isDebugBuild) {
            // Debug builds skip the store and apply the purchase directly.
            instance.OnPurchaseComplete(kProductIDNoAds);
        } else {
            VoodooSauce.Purchase(kProductIDNoAds);
        }
    }

    public static void BuyCurrency(int index) {
        // The index must be within currencyProductIDs.
        VoodooSauce.Purchase(instance.currencyProductIDs[index]);
    }

    #region Process currency

    int GetCurrencyIndex(string id) {
        for(var i = 0; i < currencyProductIDs.Length; i++) {
            if(id == currencyProductIDs[i])
                return i;
        }
        // -1 means the id was not found. ProcessCurrency only runs after a Contains check, so
        // there it always gets a real index.
        return -1;
    }

    void ProcessCurrency(string productId) {
        ShopManager.Instance.PurchaseCurrency(GetCurrencyIndex(productId));
    }

    #endregion
}
