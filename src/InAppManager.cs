using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;




/// <summary>
/// Handles Unity IAP for the no-ads item and currency packs; the store controller is static, so it
/// outlives this component.
/// </summary>
public class InAppManager : MonoBehaviour,
IStoreListener
{
    public static InAppManager Instance;
    
    [Serializable]
    private class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload; // Android only
    }

    // Android Payload
    [Serializable]
    private class GooglePayload
    {
        public string json;
        public string signature;
    }

    public static event Action OnNoAdsPurchased;

    public static string kProductIDNoAds = "com.voodoo.idleballs.iap.noads";

    [SerializeField]
    public string[] currencyProductIDs;


    // Cached Unity IAP extension references:
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    public event Action OnStoreConnect;
    const string k_HasPurchasedNoAds = "HasPurchasedNoAds";
    /// <summary>
    /// Mirrors the presence of the PlayerPrefs key; only the key's existence matters, not its
    /// value.
    /// </summary>
    public static bool HasPurchasedNoAds;

    [SerializeField]
    private InternetManager internetManager;
    /// <summary>
    /// Retries store initialization whenever connectivity returns; the stored no-ads flag is
    /// applied without waiting for the store.
    /// </summary>
    void Start()
    {
        Instance = this;
        InternetManager.OnInternetConnect += TryInitialize;
        TryInitialize();
        LoadPurchases();
        if (HasPurchasedNoAds)
        {
            ApplyNoAds();
        }
    }

    void OnDestroy()
    {
        InternetManager.OnInternetConnect -= TryInitialize;
    }



    /// <summary>
    /// When the store is already connected, only OnStoreConnect is raised so listeners can refresh
    /// prices.
    /// </summary>
    private void TryInitialize()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        else if (OnStoreConnect != null)
        {
            OnStoreConnect();
        }
    }


    public static void LoadPurchases()
    {
        HasPurchasedNoAds = PlayerPrefs.HasKey(k_HasPurchasedNoAds);
    }



    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);


       
        // Each currency pack is consumable, so it can be bought repeatedly; its index here matches
        // the one passed to ShopManager.
        foreach (string currencyProductId in currencyProductIDs)
        {
            builder.AddProduct(currencyProductId, ProductType.Consumable);

        }

        UnityPurchasing.Initialize(this, builder);
    }




    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyNoAds()
    {
        BuyProductID(kProductIDNoAds);
    }


    /// <summary>
    /// Index must be within currencyProductIDs, or an IndexOutOfRangeException is thrown.
    /// </summary>
    public void BuyCurrency(int index)
    {
        BuyProductID(currencyProductIDs[index]);
    }

    public string GetCurrencyPrice(int index)
    {
        if (m_StoreController == null)
        {
            return "n/a";
        }
        Product currencyProduct = m_StoreController.products.WithID(currencyProductIDs[index]);
        if (currencyProduct == null)
        {
            // Fallback prices cover indexes 0 to 6 only; more configured packs would throw here.
            return new string[] { "2,29€", "4,49€", "9,99€", "19,99€", "34,99€", "49,99€", "99,99€" }[index];
        }
        return currencyProduct.metadata.localizedPriceString;
    }


    public string GetProductPrice()
    {
        if (m_StoreController == null)
        {
            return "$3.49";
        }
        Product NoAdsProduct = m_StoreController.products.WithID(kProductIDNoAds);
        // Throws if the store is initialized but the no-ads product is absent from its catalog.
        return NoAdsProduct.metadata.localizedPriceString;

    }


    void BuyProductID(string productId)
    {   
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                // Passive generation is paused during checkout and resumed in ProcessPurchase or
                // OnPurchaseFailed.
                PassiveGeneration.Disabled = true;
                MyLog(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                MyLog(string.Format("BuyProductID: FAIL. Not purchasing product {0}, either is not found or is not available for purchase", productId));
            }
        }
        else
        {
            // ... report the product look-up failure situation
            MyLog(string.Format("BuyProductID FAIL. Not initialized. Id={0}", productId));
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            MyLog("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            MyLog("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                MyLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            MyLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }




    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        MyLog("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        if (OnStoreConnect != null)
        {
            OnStoreConnect();
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        MyLog("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Clears only the saved key; HasPurchasedNoAds stays true until LoadPurchases runs again.
    /// </summary>
    public static void RemoveNoAds()
    {
        PlayerPrefs.DeleteKey(k_HasPurchasedNoAds);
    }

    /// <summary>
    /// Analytics are sent only on the first grant, so restores and duplicate transactions do not
    /// count twice; ads are removed every time.
    /// </summary>
    private void ProcessNoAds(Product product)
    {
        bool loadNoAds = PlayerPrefs.HasKey(k_HasPurchasedNoAds);
        if (!loadNoAds)
        {
            PlayerPrefs.SetString(k_HasPurchasedNoAds, "true");
            TrackPurchase(product, "No ads", true);
        }
        ApplyNoAds();
    }

    private void ProcessCurrency(Product product)
    {
        string currencyProduct = product.definition.id;
        TrackPurchase(product, currencyProduct);
        // GetCurrencyIndex cannot return -1 here, because OnProcessPurchaseComplete calls this
        // only for ids found in currencyProductIDs.
        ShopManager.Instance.PurchaseCurrency(GetCurrencyIndex(currencyProduct));
    }




    private void TrackPurchase(Product product, string name, bool noAds = false)
    {
        MixpanelManager.Instance.TrackPurchase(name);
        if (noAds)
        {
            TenjinManager.Instance.TrackNoAdsPurchased();
        }
        else
        {
            TenjinManager.Instance.TrackCurrencyPurchased();
        }
        // A null product, or a receipt with no payload (Apple), still records Mixpanel and Tenjin
        // events but skips revenue tracking.
        if (product == null)
        {
            return;
        }


        // Assumes a Google Play receipt; Payload holds JSON whose signature is forwarded with the
        // purchase.
        StoreReceipt receipt = JsonUtility.FromJson<StoreReceipt>(product.receipt);
        if (string.IsNullOrEmpty(receipt.Payload))
        {
            return;
        }
        GooglePayload googleReceipt = JsonUtility.FromJson<GooglePayload>(receipt.Payload);

        TenjinManager.Instance.CompletedAndroidPurchase(
            product.definition.id, 
            product.metadata.isoCurrencyCode , 
            1, 
            (double) product.metadata.localizedPrice, 
            product.transactionID, 
            googleReceipt.signature
        );
    }

    /// <summary>
    /// Called when Unity IAP has a purchase for us to process.
    /// 
    /// The receipt is checked locally with Unity IAP's cross-platform validator.
    /// The content is unlocked only if the receipt is valid.
    /// 
    /// Always returns 'Complete'.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Complete is returned even for an invalid receipt, so the store will not redeliver that
        // purchase.
        bool validPurchase = true;

        CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        // On Google Play, result has a single product ID.
        // On Apple stores, receipts contain multiple products.
        try
        {
            validator.Validate(e.purchasedProduct.receipt);
        }
        catch (IAPSecurityException)
        {
            Debug.Log("InApp: Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("InApp: Valid purchase");
            // Your application must unlock the content for your customer.
            OnProcessPurchaseComplete(e);

        }

        Debug.Log("InApp: End of validation");

        // Resumes passive generation paused in BuyProductID, whether or not the receipt was valid.
        PassiveGeneration.Disabled = false;
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Static so it can run from Start before any purchase; it depends on AdManager.Instance
    /// already existing.
    /// </summary>
    public static void ApplyNoAds()
    {
        HasPurchasedNoAds = true;
        AdManager.Instance.DeleteBannerAndFS();
        if (OnNoAdsPurchased != null)
        {
            OnNoAdsPurchased();
        }
    }

    public void OnProcessPurchaseComplete(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        if (String.Equals(productId, kProductIDNoAds, StringComparison.Ordinal))
        {   
            MyLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
            ProcessNoAds(args.purchasedProduct);
        }
        else if (currencyProductIDs.Contains(productId) ) {
            MyLog(string.Format("ProcessPurchase: PASS. Currency Product: '{0}'", productId));
            ProcessCurrency(args.purchasedProduct);
        }
        else
        {
            MyLog(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
        }
    }

    private int GetCurrencyIndex(string id) {
        for (int i = 0; i < currencyProductIDs.Length; i++)
        {
            if (id == currencyProductIDs[i])
            {
                return i;
            }
        }
        // -1 means the id is not a configured currency product.
        return -1;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        MyLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Buying no-ads again reports a duplicate transaction; treating that as ownership lets a
        // reinstalled user regain no-ads.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction &&
            String.Equals(product.definition.id, kProductIDNoAds, StringComparison.Ordinal))
        {
            MyLog("OnPurchaseFailed: Duplicate product: processing...");
            ProcessNoAds(product);
        }
        // Resumes passive generation paused in BuyProductID, as ProcessPurchase does.
        PassiveGeneration.Disabled = false;
    }

    void MyLog(string text)
    {
        DebugText.Log(text);
        UnityEngine.Debug.Log(text);
    }
}
