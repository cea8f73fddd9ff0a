/// <summary>
/// 課金ストアにある商品（LinkPurchase.FetchProducts の結果）
/// </summary>
public class ProductInfo
{
	public string productId;

	/// <summary>
	/// ストアが表示する価格
	/// </summary>
	public string price;

	public override string ToString()
	{
		return "productId=" + productId + " price=" + price;
	}
}
