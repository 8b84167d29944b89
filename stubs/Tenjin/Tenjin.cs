// Stands in for the Tenjin attribution SDK: calls are kept in a list and logged.
using System;
using System.Collections.Generic;

public static class Tenjin
{
    public static readonly List<string> Calls = new List<string>();
    static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    public static BaseTenjin getInstance(string apiKey)
    {
        if (!instances.TryGetValue(apiKey, out var t)) instances[apiKey] = t = new BaseTenjin();
        return t;
    }

    internal static void Keep(string call) { Calls.Add(call); Console.Error.WriteLine("[Tenjin] " + call); }
}

public class BaseTenjin
{
    internal BaseTenjin() { }

    public void Connect() { Tenjin.Keep("Connect"); }
    public void SendEvent(string eventName) { Tenjin.Keep("SendEvent " + eventName); }
    public void SendEvent(string eventName, string eventValue) { Tenjin.Keep("SendEvent " + eventName + " " + eventValue); }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        // The transaction id, receipt and signature are ignored here, while Tenjin sends them on
        // for purchase validation.
        Tenjin.Keep("Transaction " + productId + " " + currencyCode + " " + quantity + " " + unitPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
