// Stand-in for the publisher's Link SDK (platform sign-in and store billing): LinkSystem, LinkAuth,
// LinkPurchase, LinkErrorHandle and ProductInfo. Every answer comes back on the frame loop, as the SDK's
// native callbacks do.
//
// Sign-in and account calls succeed plainly: the Link auth token is one stable token kept in
// persistentDataPath/Link/auth_token (made on the first request; cleared by ClearLinkAuthToken and
// DeleteLinkAccount), and the SNS connection is kept beside it.
//
// Billing answers unpaid: BuyProduct reports CANCELED and RestoreProducts ERROR_NO_NEED_TO_RESTORE.
// TEST HOOK: only a test's own call may change that, through LinkPurchase.TestBuyResult and
// LinkPurchase.TestRestorable (see there); LinkPurchase.TestStoreProducts narrows what the store sells.
// No key, setting or environment variable is read for them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class LinkErrorHandle
{
    public enum ResultCode
    {
        SUCCESS,
        AVAILABLE,
        REGISTERED,
        CANCELED,
        RESTORE_FINISHED,
        ERROR_NO_NEED_TO_RESTORE,
        ERROR_UNKNOWN,
    }
}

public static class LinkSystem
{
    public static bool IsInitialized { get; private set; }
    public static string AppKey { get; private set; }
    public static bool DebugEnabled { get; private set; }

    public static void Initialize(string appKey, string clientId, string clientSecret, string redirectUri)
    {
        AppKey = appKey;
        IsInitialized = true;
    }

    public static void SetDebugEnabled(bool enabled)
    {
        DebugEnabled = enabled;
    }

    public static void Log(string message)
    {
        Debug.Log("[Link] " + message);
    }

    /// <summary>Hands the answer to the frame loop, as the SDK's native callbacks arrive.</summary>
    internal static void Answer(Action callback)
    {
        if (callback != null)
            EngineLoop.RunOnMainThread(callback);
    }
}

public static class LinkAuth
{
    static string Folder
    {
        get { return Path.Combine(Application.persistentDataPath, "Link"); }
    }

    static string TokenFile
    {
        get { return Path.Combine(Folder, "auth_token"); }
    }

    static string ProviderFile
    {
        get { return Path.Combine(Folder, "provider"); }
    }

    /// <summary>This device's Link auth token, made once and kept.</summary>
    static string Token()
    {
        if (File.Exists(TokenFile))
            return File.ReadAllText(TokenFile).Trim();
        Directory.CreateDirectory(Folder);
        string token = Guid.NewGuid().ToString("N");
        File.WriteAllText(TokenFile, token);
        return token;
    }

    public static void RequestLinkAuthToken(Action<LinkErrorHandle.ResultCode, string> onResult)
    {
        string token = Token();
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.SUCCESS, token));
    }

    /// <summary>The token of the account connected to an SNS provider (the transfer to this device).</summary>
    public static void RestoreLinkAuthToken(Action<LinkErrorHandle.ResultCode, string> onResult)
    {
        string token = Token();
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.SUCCESS, token));
    }

    public static void ClearLinkAuthToken()
    {
        if (File.Exists(TokenFile))
            File.Delete(TokenFile);
    }

    public static void ConnectLinkAuthTokenWithProvider()
    {
        Token();
        File.WriteAllText(ProviderFile, "connected");
    }

    public static void CheckConnectedProvider(Action<LinkErrorHandle.ResultCode, bool> onResult)
    {
        bool connected = File.Exists(ProviderFile);
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.SUCCESS, connected));
    }

    public static void DeleteLinkAccount()
    {
        ClearLinkAuthToken();
        if (File.Exists(ProviderFile))
            File.Delete(ProviderFile);
    }
}

public class ProductInfo
{
    public string productId;
    public string price;

    public override string ToString()
    {
        return "productId=" + productId + ", price=" + price;
    }
}

public static class LinkPurchase
{
    /// <summary>TEST HOOK: what BuyProduct answers. CANCELED (unpaid) unless a test sets it.</summary>
    public static LinkErrorHandle.ResultCode TestBuyResult = LinkErrorHandle.ResultCode.CANCELED;

    /// <summary>TEST HOOK: product ids RestoreProducts restores. Null (nothing to restore) unless a test
    /// sets it.</summary>
    public static string[] TestRestorable;

    public static void PurchaseInitialize(string publicKey, string option)
    {
    }

    public static void CheckSettingAvailable(Action<LinkErrorHandle.ResultCode> onResult)
    {
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.AVAILABLE));
    }

    public static void CheckAgeAvailable(Action<LinkErrorHandle.ResultCode> onResult)
    {
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.AVAILABLE));
    }

    public static void InputAge(Action<LinkErrorHandle.ResultCode> onResult)
    {
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.REGISTERED));
    }

    /// <summary>TEST HOOK: the product ids the store sells. Null (every product it is asked about) unless a
    /// test sets it.</summary>
    public static string[] TestStoreProducts;

    /// <summary>The store's entries of the asked products that it sells (it knows no prices).</summary>
    public static void FetchProducts(IEnumerable<string> productIds, Action<LinkErrorHandle.ResultCode, List<ProductInfo>> onResult)
    {
        List<ProductInfo> products = new List<ProductInfo>();
        foreach (string id in productIds)
        {
            if (TestStoreProducts != null && Array.IndexOf(TestStoreProducts, id) < 0)
                continue;
            ProductInfo info = new ProductInfo();
            info.productId = id;
            info.price = "";
            products.Add(info);
        }
        LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.SUCCESS, products));
    }

    /// <summary>Buys a product: answers (productId, gameInfo, result); unpaid, so CANCELED.</summary>
    public static void BuyProduct(string productId, string gameInfo, Action<string, string, LinkErrorHandle.ResultCode> onResult)
    {
        LinkErrorHandle.ResultCode result = TestBuyResult;
        LinkSystem.Answer(() => onResult(productId, gameInfo, result));
    }

    /// <summary>Restores earlier purchases: answers (result, detail, restored ids, failed ids); nothing
    /// was bought, so ERROR_NO_NEED_TO_RESTORE.</summary>
    public static void RestoreProducts(Action<LinkErrorHandle.ResultCode, string, string[], string[]> onResult)
    {
        string[] restorable = TestRestorable;
        if (restorable == null || restorable.Length == 0)
            LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE, "", new string[0], new string[0]));
        else
            LinkSystem.Answer(() => onResult(LinkErrorHandle.ResultCode.RESTORE_FINISHED, "", (string[])restorable.Clone(), new string[0]));
    }

    /// <summary>Consumes purchases left unconsumed: answers (productId, result) for each. No purchase is
    /// ever left open, so there is no answer.</summary>
    public static void ForceConsume(Action<string, LinkErrorHandle.ResultCode> onResult)
    {
    }
}
