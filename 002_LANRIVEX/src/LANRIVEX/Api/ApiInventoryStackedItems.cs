/*
 * Sends an InventoryStackedItemsRequest to inventory/stacked_items as MessagePack and decodes the
 * reply into an InventoryStackedItemsResponse, read through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiInventoryStackedItems : ApiBase
	{
		public ApiInventoryStackedItems(InventoryStackedItemsRequest request)
		{
			this.Request = request;
			this.Url = "inventory/stacked_items";
		}

		public InventoryStackedItemsRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// The id list is read when this runs, so the caller may still fill or clear it after
			// constructing this call object.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// It is stored as the base Response so that ApiResponse can cast it back.
			this.Response = serializer.Deserialize<InventoryStackedItemsResponse>(bytes);
		}

		// レスポンス取得用
		public InventoryStackedItemsResponse ApiResponse { get {return (InventoryStackedItemsResponse)this.Response;} }
		
		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
