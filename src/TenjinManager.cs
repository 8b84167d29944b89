/*
 * Connects the Tenjin SDK with the serialized API key on Start and again each time the app
 * resumes, and forwards game milestones and completed store purchases to it. Milestone methods go
 * through SendEvent, which only logs when debug is set. The test and purchase methods call the SDK
 * directly and log their arguments through DebugText, whatever the debug flag.
 */
using UnityEngine;

public class TenjinManager : MonoBehaviour
{
    public static TenjinManager Instance;

    [SerializeField]
    private string API_KEY;
    [SerializeField]
    private bool debug;

    private void Awake()
    {
        // Instance is overwritten by whichever component wakes last.
        Instance = this;
    }

    void Start()
    {
        var tenjin = Tenjin.getInstance(API_KEY);
        tenjin.Connect();
    }

    public void SendEventTest()
    {
        DebugText.Log("Tenjing SendEventTest");
        Tenjin.getInstance(API_KEY).SendEvent("TestEvent2NoArgs");
        Tenjin.getInstance(API_KEY).SendEvent("TestEvent2", "100");
	}

    public void SendTransactionTest()
    {
        DebugText.Log("Tenjing SendTransactionTest");
        Tenjin.getInstance(API_KEY).Transaction("9876432102", "EUR", 1, 0.99, null, null, null);
    }

    /// <summary>
    /// With debug on, the event never reaches Tenjin and its name is only written to the Unity log.
    /// </summary>
    void SendEvent(string name)
    {
        if (debug)
           Debug.Log("[Debug] Tenjin: Sending Event: " + name);
        else
            Tenjin.getInstance(API_KEY).SendEvent(name);
    }

    public void Track10LevelAchieved() { SendEvent("10_level_achieved"); }
    public void Track20LevelAchieved() { SendEvent("20_level_achieved"); }
    public void Track40LevelAchieved() { SendEvent("40_level_achieved"); }
    public void Track50LevelAchieved() { SendEvent("50_level_achieved"); }
    public void Track100LevelAchieved() { SendEvent("100_level_achieved"); }
    public void Track15FSShown() { SendEvent("15_fs_shown"); }
    public void Track5RVShown() { SendEvent("5_rv_shown"); }
    public void TrackAdClicked() { SendEvent("ad_clicked"); }
    public void TrackNoAdsPurchased() { SendEvent("no_ads_purchased"); }
    public void TrackCurrencyPurchased() { SendEvent("currency_purchased"); }

    /// <summary>
    /// Passes the transaction id and receipt, with null for the signature. The Android variant
    /// instead passes null for the transaction id and supplies the signature.
    /// </summary>
    public void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
    {
        DebugText.Log("CompleteIosPurchase:");
        DebugText.Log("ProductId:" + ProductId);
        DebugText.Log("CurrencyCode:" + CurrencyCode);
        DebugText.Log("Quantity:" + Quantity);
        DebugText.Log("UnitPrice:" + UnitPrice);
        DebugText.Log("TransactionId:" + TransactionId);
        DebugText.Log("Receipt:" + Receipt);
        Tenjin.getInstance(API_KEY).Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
    }

    public void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
    {
        DebugText.Log("CompleteAndroidPurchase:");
        DebugText.Log("ProductId:" + ProductId);
        DebugText.Log("CurrencyCode:" + CurrencyCode);
        DebugText.Log("Quantity:" + Quantity);
        DebugText.Log("UnitPrice:" + UnitPrice);
        DebugText.Log("Receipt:" + Receipt);
        DebugText.Log("Signature:" + Signature);
        Tenjin.getInstance(API_KEY).Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
    }


    /// <summary>
    /// Unity calls this with false on resume, so each return to the foreground reconnects; pausing
    /// sends nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            var tenjin = Tenjin.getInstance(API_KEY);
            tenjin.Connect();
        }
    }
}
