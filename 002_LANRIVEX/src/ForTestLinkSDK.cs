/*
 * Test screen that draws immediate-mode GUI buttons for the auth and purchase calls and logs each
 * callback's result through LinkSystem.Log. Start initializes the SDK with debug logging enabled,
 * and OnGUI, which Unity calls every GUI event, rebuilds the same two columns of buttons each
 * time. Buttons on the left column cover tokens and provider connection, and buttons on the right
 * cover purchase setup, buying, restoring, fetching and force-consuming. The two item id fields
 * drive buying, the generated game info and product fetching.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForTestLinkSDK : MonoBehaviour
{
    /// <summary>
    /// Runs once before the first OnGUI, so initialization, with all four arguments null, happens
    /// before any button can fire.
    /// </summary>
    void Start()
    {
        LinkSystem.Initialize(null, null, null, null);
        LinkSystem.SetDebugEnabled(true);
    }

    void OnGUI()
    {
        int x = 20;
        int y = 20;
        int width = 300;
        int height = 100;
        int interval = 20;
        // Each button moves down by 100 height plus 20 gap, so the left column sits at y = 20,
        // 140, 260, 380, 500 and 620.
        int next = (height + interval);

        // Link LAT and Link account API.
        if (GUI.Button(new Rect(x, y, width, height), "Request LinkAuthToken")) { RequestLinkAuthToken(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Connect SNS")) { ConnectSNS(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Restore SNS")) { RestoreSNS(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Delete LAT Client")) { deleteLATClient(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Check Connect SNS")) { CheckConnectedSNS(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Delete LAT Client & Server")) { deleteLATClientAndServer(); }

        // Link Purchase API.
        x += (width + interval);
        // The second column starts at x = 20 + 300 + 20 = 340, and y restarts at the top so both
        // columns line up.
        y = 20;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:Initialize")) { PurchaseInitialize(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:CheckSetting")) { PurchaseCheckSetting(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:CheckAge")) { PurchaseCheckAge(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:InputAge")) { PurchaseInputAge(); }
        y += next;
        // Both buy buttons share PurchaseItem and differ only in which item id field they pass.
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:BuyItem1")) { PurchaseItem(itemId1); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:BuyItem2")) { PurchaseItem(itemId2); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Purchase:Restore")) { RestoreItem(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Fetch Items")) { fetchItems(); }
        y += next;
        if (GUI.Button(new Rect(x, y, width, height), "Force Consume Items")) { forceConsumeItem(); }
    }

    private void RequestLinkAuthToken()
    {
        // The callback's string holds the token on success and the error details otherwise, so one
        // log line covers both cases.
        LinkAuth.RequestLinkAuthToken(
            (result, linkAuthTokenOrErrorDetails) =>
            {
                if (result == LinkErrorHandle.ResultCode.SUCCESS)
                    LinkSystem.Log("SUCCEEDED. LinkAuthToken = " + linkAuthTokenOrErrorDetails);
                else
                    LinkSystem.Log("FAILED. Error = " + linkAuthTokenOrErrorDetails);
            }
        );
    }

    private void ConnectSNS()
    {
        LinkAuth.ConnectLinkAuthTokenWithProvider();
    }

    private void RestoreSNS()
    {
        LinkAuth.RestoreLinkAuthToken(
            (result, linkAuthToken) =>
            {
                if (result == LinkErrorHandle.ResultCode.SUCCESS)
                    LinkSystem.Log("SUCCESSED. LinkAuthToken = " + linkAuthToken);
                else
                    LinkSystem.Log("FAILED. Error = " + result);
            }
        );
    }

    private void CheckConnectedSNS()
    {
        LinkAuth.CheckConnectedProvider(
            (result, isConnected) =>
            {
                if (result == LinkErrorHandle.ResultCode.SUCCESS)
                    LinkSystem.Log("SUCCESSED. isConnected = " + isConnected);
                else
                    LinkSystem.Log("FAILED. Error = " + result);
            }
        );
    }

    private void PurchaseInitialize()
    {
        // Purchase initialization is called with both arguments null.
        LinkPurchase.PurchaseInitialize(null, null);
    }

    private void PurchaseCheckSetting()
    {
        LinkPurchase.CheckSettingAvailable(
            (result) =>
            {
                // Availability checks compare against AVAILABLE rather than SUCCESS, so any other
                // code, SUCCESS included, is logged as a failure.
                if (result == LinkErrorHandle.ResultCode.AVAILABLE)
                    LinkSystem.Log("SUCCESSED.");
                else
                    LinkSystem.Log("FAILED. Result = " + result);
            }
        );
    }

    private void PurchaseCheckAge()
    {
        LinkPurchase.CheckAgeAvailable(
            (result) =>
            {
                if (result == LinkErrorHandle.ResultCode.AVAILABLE)
                    LinkSystem.Log("SUCCESSED!");
                else
                    LinkSystem.Log("FAILED. Result = " + result);
            }
        );
    }
    
    private void PurchaseInputAge()
    {
        LinkPurchase.InputAge(
            (result) =>
            {
                // Age input counts as done only on REGISTERED, and every other code is logged with
                // its value.
                if (result == LinkErrorHandle.ResultCode.REGISTERED)
                    LinkSystem.Log("REGISTERED");
                else
                    LinkSystem.Log("InputAge " + result);
            }
        );
    }

    private void PurchaseItem(string itemId)
    {
        LinkPurchase.BuyProduct(
            itemId,
            CreateGameInfo(itemId),
            (purchaseProductId, purchaseGameInfo, result) =>
            {
                // The callback logs only the result and the game info that comes back with it, and
                // ignores the returned product id.
                LinkSystem.Log("result =" + result + ", gameInfo =" + purchaseGameInfo);
            }
        );
    }

    /// <summary>
    /// These ids also pick the cp value in CreateGameInfo and form the list in fetchItems.
    /// </summary>
    private string itemId1 = "link0001g";
    private string itemId2 = "link0002g";

    /// <summary>
    /// Builds a small JSON string. cp is 100 for itemId1, 200 for itemId2 and 0 for any other id,
    /// and world comes from integer Random.Range(1, 10), which excludes the upper bound and so
    /// gives 1 to 9. For example, "link0001g" with world 4 gives {"cp":100, "world":4}. The doubled
    /// braces in the format string are literal braces.
    /// </summary>
    private string CreateGameInfo(string itemId)
    {
        int cp = 0;
        if (itemId.Equals(itemId1))
        {
            cp = 100;
        }
        else if (itemId.Equals(itemId2))
        {
            cp = 200;
        }

        var world = Random.Range(1, 10);
        return string.Format("{{\"cp\":{0}, \"world\":{1}}}", cp, world);
    }
    
    private void RestoreItem()
    {
        LinkPurchase.RestoreProducts(
            (result, detail, restoreSucceededPurchases, restoreFailedPurchase) =>
            {
                // Stops the activity indicator that RestoreItem starts after making the request,
                // whatever the result.
                UnityEngine.Handheld.StopActivityIndicator();

                string log = string.Empty;
                // Purchases are listed only on RESTORE_FINISHED. Null or empty arrays are skipped,
                // so a finished restore with nothing in either array logs an empty string.
                if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
                {
                    if (null != restoreSucceededPurchases && restoreSucceededPurchases.Length > 0)
                    {
                        log += "SUCCEEDED\n";
                        log += "restoreSucceededPurchases\n";
                        for (var i = 0; i < restoreSucceededPurchases.Length; i++)
                        {
                            log += restoreSucceededPurchases[i] + "\n";
                        }
                    }
                    if (null != restoreFailedPurchase && restoreFailedPurchase.Length > 0)
                    {
                        log += "restoreFailedPurchase\n";
                        for (var i = 0; i < restoreFailedPurchase.Length; i++)
                        {
                            log += restoreFailedPurchase[i] + "\n";
                        }
                    }
                }
                else
                {
                    log = "FAILED. Error = " + result;
                }

                LinkSystem.Log(log);
            }
        );
        // The indicator is styled and started after RestoreProducts returns, and the callback
        // stops it.
        UnityEngine.Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        UnityEngine.Handheld.StartActivityIndicator();
    }

    private void deleteLATClientAndServer()
    {
        // Wired to the "Delete LAT Client & Server" button.
        LinkAuth.DeleteLinkAccount();
    }

    private void deleteLATClient()
    {
        // Wired to the "Delete LAT Client" button.
        LinkAuth.ClearLinkAuthToken();
    }

    private void forceConsumeItem()
    {
        LinkPurchase.ForceConsume(
            (productId, result) =>
            {
                LinkSystem.Log("result = " + result + ", productId = " + productId);
            }
        );
    }

    private void fetchItems()
    {
        // Asks for both test items in one call.
        IEnumerable<string> productIdList = new[] { itemId1, itemId2 };
        LinkPurchase.FetchProducts(productIdList,
            (result, products) =>
            {
                // Logs the id and price of each returned product without checking the result code.
                foreach (ProductInfo product in products)
                {
                    LinkSystem.Log("ProductId = " + product.productId + ", Price = " + product.price);
                }
            }
        );
    }
}
