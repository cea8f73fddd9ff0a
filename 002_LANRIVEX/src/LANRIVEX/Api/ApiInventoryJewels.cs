/*
 * Calls inventory/jewels without a body and decodes the MessagePack reply into an
 * InventoryJewelsResponse holding the jewel list, read back through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiInventoryJewels : ApiBase
	{
		public ApiInventoryJewels()
		{
			this.Url = "inventory/jewels";
		}

		public override byte[] Serialize()
		{
			// The body is null because the constructor takes no request object.
			return null;
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts this back to InventoryJewelsResponse.
			this.Response = serializer.Deserialize<InventoryJewelsResponse>(bytes);
		}

		// レスポンス取得用
		public InventoryJewelsResponse ApiResponse { get {return (InventoryJewelsResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
