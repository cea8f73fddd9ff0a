// Stand-in for the AppsFlyer SDK (static Unity API 4.x): records what the game tells it and sends nothing.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    /// <summary>The calls made, in order, as "name(arguments)".</summary>
    public static readonly List<string> Calls = new List<string>();

    static readonly string s_id = Guid.NewGuid().ToString("N");

    public static string DevKey { get; private set; }
    public static string AppID { get; private set; }
    public static string CustomerUserID { get; private set; }
    public static string CurrencyCode { get; private set; }

    static void Record(string call)
    {
        lock (Calls)
            Calls.Add(call);
    }

    public static void init(string devKey)
    {
        DevKey = devKey;
        Record("init(" + devKey + ")");
    }

    public static void setAppID(string appleAppId)
    {
        AppID = appleAppId;
        Record("setAppID(" + appleAppId + ")");
    }

    public static void setCustomerUserID(string customerUserID)
    {
        CustomerUserID = customerUserID;
        Record("setCustomerUserID(" + customerUserID + ")");
    }

    public static void setCurrencyCode(string currencyCode)
    {
        CurrencyCode = currencyCode;
        Record("setCurrencyCode(" + currencyCode + ")");
    }

    public static void trackAppLaunch()
    {
        Record("trackAppLaunch()");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        List<string> values = new List<string>();
        if (eventValues != null)
        {
            foreach (KeyValuePair<string, string> pair in eventValues)
                values.Add(pair.Key + "=" + pair.Value);
        }
        Record("trackRichEvent(" + eventName + ", " + string.Join(",", values) + ")");
    }

    /// <summary>The attribution data is never loaded: no callback follows.</summary>
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("loadConversionData(" + callbackObject + ")");
    }

    /// <summary>This install's AppsFlyer id (one for the run).</summary>
    public static string getAppsFlyerId()
    {
        return s_id;
    }
}
