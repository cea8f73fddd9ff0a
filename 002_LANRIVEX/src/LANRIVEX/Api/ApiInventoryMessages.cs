/*
 * Calls inventory/messages without parameters. The MessagePack reply is decoded into an
 * InventoryMessagesResponse and exposed typed through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiInventoryMessages : ApiBase
	{
		public ApiInventoryMessages()
		{
			this.Url = "inventory/messages";
		}

		public override byte[] Serialize()
		{
			// Returns null because this call has no request object to encode.
			return null;
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Each call builds its own serializer, so nothing is shared between instances.
			this.Response = serializer.Deserialize<InventoryMessagesResponse>(bytes);
		}

		// レスポンス取得用
		public InventoryMessagesResponse ApiResponse { get {return (InventoryMessagesResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
