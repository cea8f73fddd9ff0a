/*
 * Carries a product's code and version into the JSON string that goes with a purchase.
 */
using LANRIVEX.Api;

/// <summary>
/// 購入に付けるゲーム側の情報（商品コードと版）。LinkPurchase.BuyProduct に JSON で渡す。
/// </summary>
public class PurchaseGameInfo
{
	string m_productCode;
	int m_productVersion;

	public PurchaseGameInfo(Product product)
	{
		m_productCode = product.ProductCode;
		m_productVersion = product.ProductVersion;
	}

	public string ToJson()
	{
		// Doubled braces are literal braces in `string.Format`, so code A and version 3 give
		// `{"product_code":"A", "product_version":3}`.
		return string.Format("{{\"product_code\":\"{0}\", \"product_version\":{1}}}", m_productCode, m_productVersion);
	}
}
