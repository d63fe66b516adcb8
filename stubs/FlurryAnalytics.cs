// Plain stand-in for the analytics SDK: nothing is sent; each session, event and payment is
// logged and kept in the lists.
using System;
using System.Collections.Generic;
using System.Globalization;

public class FlurryAnalytics
{
    public static FlurryAnalytics Instance = new FlurryAnalytics();

    public bool debugLog;
    public string sessionKey;
    public List<string> events = new List<string>();

    public void SetDebugLogEnabled(bool enabled)
    {
        debugLog = enabled;
    }

    /// <summary>
    /// The Android key is the one used here, as on the game's Android build.
    /// </summary>
    public void StartSession(string iosApiKey, string androidApiKey, bool sendErrorsToFlurry)
    {
        sessionKey = androidApiKey;
        Console.WriteLine("Flurry: session started");
    }

    public void LogEvent(string eventName)
    {
        events.Add(eventName);
        Console.WriteLine("Flurry: " + eventName);
    }
}

public static class FlurryAnalyticsAndroid
{
    public static List<string> payments = new List<string>();

    /// <summary>
    /// Kept as "name id quantity price currency".
    /// </summary>
    public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, string> parameters)
    {
        string payment = productName + " " + productId + " " + quantity + " " + price.ToString(CultureInfo.InvariantCulture) + " " + currency;
        payments.Add(payment);
        Console.WriteLine("Flurry: payment " + payment);
    }
}
