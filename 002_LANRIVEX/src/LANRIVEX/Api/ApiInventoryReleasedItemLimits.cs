/*
 * Calls inventory/released_item_limits with no body and decodes the MessagePack reply into an
 * InventoryReleasedItemLimitsResponse. After Deserialize, ApiResponse makes its stones and item
 * limit count available.
 */
namespace LANRIVEX.Api
{
	public class ApiInventoryReleasedItemLimits : ApiBase
	{
		public ApiInventoryReleasedItemLimits()
		{
			this.Url = "inventory/released_item_limits";
		}

		public override byte[] Serialize()
		{
			// No request type exists for this call, so null is returned in place of encoded bytes.
			return null;
		}


		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<InventoryReleasedItemLimitsResponse>(bytes);
		}

		// レスポンス取得用
		public InventoryReleasedItemLimitsResponse ApiResponse { get {return (InventoryReleasedItemLimitsResponse)this.Response;} }

		
		
		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
