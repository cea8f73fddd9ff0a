/*
 * Reports game events to AppsFlyer as rich events. Each public method takes a fresh dictionary
 * from GetCommonData, which holds the AppsFlyer ID and G.UserInfo.ConfirmCode as customer_user_id.
 * It then adds string fields for that event and passes the dictionary to AppsFlyer.trackRichEvent
 * under a fixed event name.
 */
using UnityEngine;
using LANRIVEX.Api;
using System.Collections.Generic;

public static class AppsFlyerSendTrackEvent
{
    private const string KEY_APPSFLYER_ID = "appsflyer_id";
    private const string KEY_USER_ID = "customer_user_id";
    private const string KEY_STAGE_ID = "stage_id";
    private const string KEY_PRODUCT_CODE = "af_content_id";
    private const string KEY_PRODUCT_VERSION = "content_version";
    private const string KEY_PRODUCT_PRICE = "af_price";
    private const string KEY_PRODUCT_REVENUE = "af_revenue";
    private const string KEY_PRODUCT_QUANTITY = "af_quantity";

    private const string TRACK_TITLE = "af_login";
    private const string TRACK_TUTORIAL = "af_tutorial_completion";
    private const string TRACK_STAGECLEAR = "stage_clear";
    private const string TRACK_BUYITEM = "af_purchase";

    private static Dictionary<string, string> GetCommonData()
    {
        // A new dictionary on every call lets callers Add their own keys without clashing with
        // another event's data, since Dictionary.Add throws on a repeated key.
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add(KEY_APPSFLYER_ID, AppsFlyer.getAppsFlyerId());
        data.Add(KEY_USER_ID, G.UserInfo.ConfirmCode);
        return data;
    }

    private static void SendRichEvent(string track, Dictionary<string, string> data)
    {
        AppsFlyer.trackRichEvent(track, data);
    }

    public static void SendTitleEvent()
    {
        SendRichEvent(TRACK_TITLE, GetCommonData());
    }

    public static void SendTutorialEvent()
    {
        SendRichEvent(TRACK_TUTORIAL, GetCommonData());
    }

    public static void SendStageClearEvent(ushort stageid)
    {
        Dictionary<string, string> data = GetCommonData();
        data.Add(KEY_STAGE_ID, stageid.ToString());
        SendRichEvent(TRACK_STAGECLEAR, data);
    }

    public static void SendBuyItemEvent(Product product)
    {
        Dictionary<string, string> data = GetCommonData();
        data.Add(KEY_PRODUCT_CODE, product.ProductCode);
        data.Add(KEY_PRODUCT_VERSION, product.ProductVersion.ToString());
        // The same price string is sent as both af_price and af_revenue, and quantity is fixed at
        // "1", so each call reports a single unit.
        data.Add(KEY_PRODUCT_PRICE, product.Price.ToString());
        data.Add(KEY_PRODUCT_REVENUE, product.Price.ToString());
        data.Add(KEY_PRODUCT_QUANTITY, "1");

        SendRichEvent(TRACK_BUYITEM, data);
    }
}
