/*
 * Fetches details of held items with no request body. The constructor sets only the Url path.
 * Deserialize unpacks the MessagePack reply into StackedItemDetailsResponse, whose Value lists
 * MasterStackedItemDetail entries under master_stacked_item_details.
 */
namespace LANRIVEX.Api
{
	public class ApiStackedItemDetails : ApiBase
	{
		public ApiStackedItemDetails()
		{
			this.Url = "stacked_item/details";
		}
		public override byte[] Serialize()
		{
			// With no request type, null is returned in place of body bytes.
			return null;
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<StackedItemDetailsResponse>(bytes);
		}
		public StackedItemDetailsResponse ApiResponse { get { return (StackedItemDetailsResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// 所持アイテム詳細一覧取得 入れ物
	/// </summary>
	[System.Serializable]
	public class StackedItemDetailsResponseData
	{
		/// <summary>
		/// 所持アイテム詳細一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("master_stacked_item_details", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.MasterStackedItemDetail> MasterStackedItemDetails { get; set; }
	}

	/// <summary>
	/// 所持アイテム詳細一覧取得
	/// </summary>
	[System.Serializable]
	public class StackedItemDetailsResponse : ApiResponseBase
	{
		/// <summary>
		/// The item details are read from ApiResponse.Value.MasterStackedItemDetails.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.StackedItemDetailsResponseData Value { get; set; }
	}
}
