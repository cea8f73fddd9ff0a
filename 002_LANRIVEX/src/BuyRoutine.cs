/*
 * Runs an in-app purchase of one product as a chain of coroutines hosted on G.dataloadManager: a
 * settings check, an age check, a server-side product validation, a store lookup, the purchase
 * itself, and a refresh of the player's stone counts. A step that fails calls StopBuying, and
 * Routine checks m_stopBuying after every step and drops the steps that remain. m_buyErrorMessage
 * starts as a generic error text and is cleared only after every step has passed. FinalyRoutine
 * therefore reads an empty message as success and any other message as a failure, which it shows
 * to the player before reporting false to onFinish.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using String = LANRIVEX.Tables.String;

public class BuyRoutine
{
    private LANRIVEX.Api.Product m_product;
    private System.Action<bool> onFinish;
    /// <summary>
    /// Set by a failed step or by an outside call to StopBuying. It is read only between steps, so
    /// a step that is already running still finishes.
    /// </summary>
    private bool m_stopBuying;
    /// <summary>
    /// Default failure text. The stone-full validation failure is the only stop that overwrites it,
    /// and it is emptied only when Routine runs to its end.
    /// </summary>
    private string m_buyErrorMessage = String.ConvertString(393822);

    public BuyRoutine(Product product, System.Action<bool> onFinish)
    {
        this.m_product = product;
        this.onFinish = onFinish;
    }

    public Coroutine Run()
    {
        // The caller can yield on the returned Coroutine. It completes after FinalyRoutine has
        // run, which on failure is before onFinish(false), because that call waits for the system
        // message callback.
        return G.dataloadManager.StartCoroutine(_routine());
    }

    /// <summary>
    /// Only raises the flag; Routine acts on it at the next step boundary.
    /// </summary>
    public void StopBuying()
    {
        m_stopBuying = true;
    }

    IEnumerator _routine()
    {
        // The returned flag is handed back to Hide after the routine and FinalyRoutine are done.
        var loadingUIFlag = LoadingUITask.Show();
        TriLogger.LogD("[Buy] ---- Routine start ----");
        yield return G.dataloadManager.StartCoroutine(Routine());
        TriLogger.LogD("[Buy] ---- Routine end ----");

        // FinalyRoutine runs inside try/catch, so an exception from it or from onFinish is only
        // logged, and the loading UI below is still hidden.
        try
        {
            FinalyRoutine();
        }
        catch (System.Exception ex)
        {
            TriLogger.LogE(ex);
        }
        LoadingUITask.Hide(loadingUIFlag);
    }

    IEnumerator Routine()
    {
        // Steps run strictly in this order. The purchase is attempted only after both availability
        // checks and both product checks pass, and the stone refresh runs only after a successful
        // purchase.
        yield return G.dataloadManager.StartCoroutine(checkSettingAvailable());
        if(m_stopBuying){ yield break; }

        yield return G.dataloadManager.StartCoroutine(checkAgeAvailable());
        if(m_stopBuying){ yield break; }

        yield return G.dataloadManager.StartCoroutine(checkGameProduct());
        if(m_stopBuying){ yield break; }

        yield return G.dataloadManager.StartCoroutine(checkStoreProduct());
        if(m_stopBuying){ yield break; }

        yield return G.dataloadManager.StartCoroutine(buyProduct());
        if(m_stopBuying){ yield break; }

        yield return G.dataloadManager.StartCoroutine(updateStone());
        if(m_stopBuying){ yield break; }
        
        // Reached only when no step stopped the purchase; the empty message is what FinalyRoutine
        // reads as success.
        m_buyErrorMessage = string.Empty;
    }

    void FinalyRoutine()
    {
        if (m_buyErrorMessage == string.Empty)
        {
            TriLogger.LogD("[Buy] Completed successfully");

            onFinish(true);
        }
        else
        {
            TriLogger.LogD("[Buy] Completed with error: " + m_buyErrorMessage);
            // On failure, onFinish(false) waits for the message callback. On success,
            // onFinish(true) is called at once, before the loading UI is hidden.
            G.ShowSystemMessage(m_buyErrorMessage, () =>
            {
                onFinish(false);
            });
        }
        
    }

    IEnumerator checkSettingAvailable()
    {
        TriLogger.LogD("[Buy] checkSettingAvailable ...");
        // The callback overwrites this value before it calls done, which releases the wait; only
        // AVAILABLE lets the purchase go on.
        var settingResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
        yield return WaitUtil.WaitFor((done) => {
            LinkPurchase.CheckSettingAvailable((_result) => {
                settingResult = _result;
                done();
            });
        });
        TriLogger.LogD("[Buy] checkSettingAvailable result: " + settingResult);
        
        if (settingResult != LinkErrorHandle.ResultCode.AVAILABLE)
        {
            TriLogger.LogD("[Buy] Stop; because of checkSettingAvailable");
            StopBuying();
        }
    }
    
    IEnumerator checkAgeAvailable()
    {
        TriLogger.LogD("[Buy] checkAgeAvailable ...");
        var ageResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
        yield return WaitUtil.WaitFor((done) => {
            LinkPurchase.CheckAgeAvailable((_result) => {
                ageResult = _result;
                done();
            });
        });
        TriLogger.LogD("[Buy] checkAgeAvailable result: " + ageResult);
        
        if (ageResult != LinkErrorHandle.ResultCode.AVAILABLE)
        {
            TriLogger.LogD("[Buy] Stop; because of checkAgeAvailable");
            StopBuying();
        }
    }
    
    IEnumerator checkGameProduct()
    {
        TriLogger.LogD("[Buy] checkGameProduct ...");
        var reqValidate = new ProductValidateRequest();
        reqValidate.ProductCode = m_product.ProductCode;
        reqValidate.ProductVersion = m_product.ProductVersion;
        var apiValidate = new ApiProductValidate(reqValidate);

        yield return apiValidate.RequestSync();

        TriLogger.LogD("[Buy] checkGameProduct result: " + apiValidate.ApiResponse.Value.Succeeded);
        if (!apiValidate.ApiResponse.Value.Succeeded)
        {
            TriLogger.LogD("[Buy] Stop; because of checkGameProduct. FailureType:" + apiValidate.ApiResponse.Value.FailureType);
            StopBuying();

            // A full charged or free stone balance gets its own message, and ProductNotFound keeps
            // the default message. Any other FailureType throws.
            if (apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.ChargedStoneFull || apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.FreeStoneFull)
            {
                m_buyErrorMessage = String.ConvertString(393720);
            }
            else if (apiValidate.ApiResponse.Value.FailureType == LANRIVEX.Api.Product.FailureType.ProductNotFound)
            {
                yield break;
            }
			else
			{
				throw new System.Exception("Unknown FailureType: " + apiValidate.ApiResponse.Value.FailureType);
			}
        }
    }

    IEnumerator checkStoreProduct()
    {
        TriLogger.LogD("[Buy] checkStoreProduct ...");
        var fetch = new PurchaseFetchWait();
        // Fetches store data for this one product code. A failed fetch and a product that
        // IsValidInStore rejects are logged differently, but both stop the purchase.
        yield return fetch.Request(new []{
            m_product.ProductCode
        });
        TriLogger.LogD("[Buy] checkStoreProduct result: " + fetch.IsSuccess());
        if (!fetch.IsSuccess())
        {
            TriLogger.LogW("[Buy] Stop; because of checkStoreProduct fetch error");
            StopBuying();
        }
        else if (!m_product.IsValidInStore(fetch.m_products))
        {
            TriLogger.LogD("[Buy] Stop; because of checkStoreProduct check result");
            StopBuying();
        }
    }

    IEnumerator buyProduct()
    {
        TriLogger.LogD("[Buy] buyProduct... " + m_product.ToDetailedString());
        var buyResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
        yield return WaitUtil.WaitFor((done) => {
            // Passes the product code and a JSON form of PurchaseGameInfo. The callback's product
            // id and game info arguments are ignored; only the result code is kept.
            LinkPurchase.BuyProduct(m_product.ProductCode, new PurchaseGameInfo(m_product).ToJson(), (_productId, _gameInfo, _result) => {
                buyResult = _result;
                done();
            });
        });
        TriLogger.LogD("[Buy] buyProduct result: " + buyResult);
        // Unlike the availability checks, this step must report SUCCESS rather than AVAILABLE.
        if (buyResult != LinkErrorHandle.ResultCode.SUCCESS)
        {
            TriLogger.LogD("[Buy] Stop; because of buyProduct failure");
            StopBuying();
        }
    }

    IEnumerator updateStone()
    {
        TriLogger.LogD("[Buy] updateStone ...");
        var request = new RefreshRequest();
        request.Category = RefreshCategory.RefreshCategoryName.Stone;
        var apiRefresh = new LANRIVEX.Api.ApiRefresh(request);
        apiRefresh.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.STONE_SHOP, null, null);
        yield return apiRefresh.RequestSync();
        
        // Replaces rpStone's value with counts rebuilt from the refresh response, so readers of
        // rpStone see the balance after the purchase.
        G.UserInfo.rpStone.Value = new UserInfo.StoneInfo(apiRefresh.ApiResponse.Value.Stones);

        TriLogger.LogD("[Buy] updateStone result: " + G.UserInfo.rpStone.Value);
    }
}
