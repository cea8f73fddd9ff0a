/*
 * Sends an ItemGuardRequest, an item id with a guarded flag, to item/guard as MessagePack. The
 * reply is decoded into an ItemGuardResponse and read through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiItemGuard : ApiBase
	{
		public ApiItemGuard(ItemGuardRequest request)
		{
			this.Request = request;
			this.Url = "item/guard";
		}

		public ItemGuardRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// If Guarded was never set, it reads as the bool default false here.
			return serializer.Serialize(this.Request);
		}

		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts this stored value back.
			this.Response = serializer.Deserialize<ItemGuardResponse>(bytes);
		}

		// レスポンス取得用
		public ItemGuardResponse ApiResponse { get {return (ItemGuardResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
