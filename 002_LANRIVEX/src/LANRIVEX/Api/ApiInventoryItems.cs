/*
 * Fetches inventory/items with no request body and decodes the MessagePack reply into an
 * InventoryItemsResponse. ApiResponse returns it typed once Deserialize has stored it.
 */
namespace LANRIVEX.Api
{
	public class ApiInventoryItems : ApiBase
	{
		public ApiInventoryItems()
		{
			this.Url = "inventory/items";
		}

		public override byte[] Serialize()
		{
			// This call has no parameters, so there is nothing to encode and null is returned.
			return null;
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<InventoryItemsResponse>(bytes);
		}

		// レスポンス取得用
		public InventoryItemsResponse ApiResponse { get {return (InventoryItemsResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
