// Plain stand-in for the attribution SDK: nothing is sent; each event is logged and kept in the
// list with its values.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string devKey;
    public static string appID;
    public static bool debug;
    public static List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void setIsDebug(bool shouldEnable)
    {
        debug = shouldEnable;
    }

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appID = id;
    }

    public static void init(string key, string callbackObjectName)
    {
        devKey = key;
        Console.WriteLine("AppsFlyer: started for " + appID);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
        List<string> values = new List<string>();
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            values.Add(pair.Key + "=" + pair.Value);
        }
        Console.WriteLine("AppsFlyer: " + eventName + " " + string.Join(", ", values));
    }
}
