/*
 * Asks the store for product details and lets a coroutine wait for the reply with `yield return
 * Request(...)`. Afterwards `m_products` and `IsSuccess()` hold what the reply gave.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 課金ストアから商品情報を取り、返事が来るまで待つ（yield return Request(...)）
/// </summary>
public class PurchaseFetchWait
{
	public List<ProductInfo> m_products = new List<ProductInfo>();

	/// <summary>
	/// Until a reply arrives this stays `ERROR_UNKNOWN`, so `IsSuccess()` is false.
	/// </summary>
	LinkErrorHandle.ResultCode m_result = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;

	public IEnumerator Request(IEnumerable<string> productIds)
	{
		bool isDone = false;
		LinkPurchase.FetchProducts(productIds, (result, products) =>
		{
			m_result = result;
			// A null product list keeps whatever list was there before.
			if (products != null)
			{
				m_products = new List<ProductInfo>(products);
			}
			isDone = true;
		});
		// If the callback runs at once, this loop never yields.
		while (!isDone)
		{
			yield return null;
		}
	}

	public bool IsSuccess()
	{
		return m_result == LinkErrorHandle.ResultCode.SUCCESS;
	}
}
