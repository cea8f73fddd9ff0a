/*
 * Builds the list of buyable shop products in four steps. It fetches the server's product list for
 * the GooglePlay store type, limited to one category if one is given. It then queries the purchase
 * layer for those product codes, drops products that are not valid against that store data, and
 * passes the rest to the callback. The steps run in order as nested coroutines on
 * G.dataloadManager and share m_gameProducts and m_storeProducts. m_stopListing ends the chain at
 * the next step boundary, yet the callback still runs with whatever the list holds.
 */
using LANRIVEX;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX.Api.Store;
using LANRIVEX.Tables;

public class ListRoutine {
    private Action<List<Product>> onFinish;
    /// <summary>
    /// null asks the server for every category.
    /// </summary>
    private int? category;
    public List<Product>    m_gameProducts  = new List<Product>();
    public List<ProductInfo> m_storeProducts = new List<ProductInfo>();
    /// <summary>
    /// Set by a failed step or by StopListing; it is checked only between steps, so a step that is
    /// already waiting still finishes.
    /// </summary>
    private bool m_stopListing;

	public ListRoutine( Action<List<Product>> onFinish)
        : this(onFinish, null)
    {
    }

    public ListRoutine( Action<List<Product>> onFinish, int? category)
    {
        this.onFinish = onFinish;
        this.category = category;
    }

    public Coroutine Run() {
        return G.dataloadManager.StartCoroutine(_routine());
    }

    public void StopListing()
    {
        m_stopListing = true;
    }

    IEnumerator _routine() {
        TriLogger.LogD("[List] ---- Routine start ----");

        // Yielding the nested coroutine waits until every step has finished or the chain has
        // stopped.
        yield return G.dataloadManager.StartCoroutine(Routine());

        TriLogger.LogD("[List] ---- Routine end ----");

        // Runs even after a stop, so the callback always gets a list; an exception it throws is
        // logged instead of ending the coroutine.
        try
        {
            FinalyRoutine();
        }
        catch (System.Exception ex)
        {
            TriLogger.LogE(ex);
        }
    }

    IEnumerator Routine()
    {
        yield return G.dataloadManager.StartCoroutine(loadGameProducts());
        if (m_stopListing) { yield break; }

        yield return G.dataloadManager.StartCoroutine(loadStoreProducts());
        if (m_stopListing) { yield break; }

        yield return G.dataloadManager.StartCoroutine(filterProducts());
        if (m_stopListing) { yield break; }
    }

    void FinalyRoutine()
    {
        TriLogger.LogD("[List] Completed: " + m_gameProducts.Count);

        // After a server error this is the list held before the request, which is empty for a new
        // instance; after a failed store query it has been cleared.
        onFinish( m_gameProducts );
    }

    IEnumerator loadGameProducts()
    {
        TriLogger.LogD("[List] loadGameProducts ...");

        var request = new ProductListRequest();
        request.StoreType = LANRIVEX.Api.Store.StoreType.GooglePlay;
        request.StoreCategoryNullable = category;

        var apiProductList = new ApiProductList(request);
		apiProductList.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP);
        yield return apiProductList.RequestSync();

        // On error the product list is left as it was, and the store query and filter are skipped.
        if( apiProductList.GetWaitObject().IsError() )
        {
            TriLogger.LogD("[List] Stop; because of loadGameProducts error");
            StopListing();
            yield break;
        }

		m_gameProducts = apiProductList.ApiResponse.Value.Products;

		TriLogger.LogD("[List] loadGameProducts result: " + m_gameProducts.Count);
		
        int i = 0;
        foreach(var p in m_gameProducts)
	    {
            TriLogger.LogD("[List] [GameProduct " + (i++) + "] " + p.ToDetailedString());
	    }

        TriLogger.LogD("");
    }

    /// <summary>
    /// Unlike the instance routine, this asks for every category, does no store query or filtering,
    /// and reports an error as an empty list instead of stopping.
    /// </summary>
    public static IEnumerator RequestGameProducts( Action<List<Product>> onFinished )
    {
        TriLogger.LogD("[List] loadGameProducts ...");

        var request = new ProductListRequest();
        request.StoreType = LANRIVEX.Api.Store.StoreType.GooglePlay;
        request.StoreCategoryNullable = null;

        var apiProductList = new ApiProductList(request);
		apiProductList.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP);
        yield return apiProductList.RequestSync();

        if (apiProductList.GetWaitObject().IsError())
        {
            TriLogger.LogD("[List] Stop; because of loadGameProducts error");
            onFinished(new List<Product>());
            yield break;
        }

        var products = apiProductList.ApiResponse.Value.Products;

        TriLogger.LogD("[List] loadGameProducts result: " + products.Count);

        int i = 0;
        foreach (var p in products)
        {
            TriLogger.LogD("[List] [GameProduct " + (i++) + "] " + p.ToDetailedString());
        }

        TriLogger.LogD("");

        onFinished( products );
    }

    IEnumerator loadStoreProducts()
    {
        TriLogger.LogD("[List] loadStoreProducts... ");

        var fetch = new PurchaseFetchWait();
        // Asks the purchase layer about exactly the product codes the server returned.
        yield return fetch.Request( m_gameProducts.Select(x => x.ProductCode) );

        if (!fetch.IsSuccess())
        {
            TriLogger.LogD("[List] Stop; because of loadStoreProducts error");
            // Clearing means the callback gets an empty list, so products that could not be
            // checked are never offered.
            m_gameProducts.Clear();
            StopListing();
            yield break;
        }

        m_storeProducts = fetch.m_products;

        TriLogger.LogD("[List] loadStoreProducts result: " + m_gameProducts.Count);

        int i = 0;
        foreach (var p in m_storeProducts)
        {
            TriLogger.LogD("[List] [StoreProduct " + (i++) + "] " + p.ToString());
        }

        TriLogger.LogD("");
    }

    IEnumerator filterProducts()
    {
        TriLogger.LogD("[List] filterProducts ...");

        // Keeps only the products that IsValidInStore accepts against the fetched store data; for
        // example, five server products with three accepted leave three for the callback.
        m_gameProducts.RemoveAll(p => !p.IsValidInStore(m_storeProducts));

        TriLogger.LogD("[List] filterProducts result: " + m_gameProducts.Count);

        // Waits one frame so this step fits the same coroutine chain as the others.
        yield return null;
    }
}
