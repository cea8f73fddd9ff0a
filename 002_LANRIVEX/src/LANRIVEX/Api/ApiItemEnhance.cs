/*
 * Sends an ItemEnhanceRequest, a base item id plus material item ids, to item/enhance as
 * MessagePack. The reply is decoded into an ItemEnhanceResponse and exposed through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiItemEnhance : ApiBase
	{
		public ApiItemEnhance(ItemEnhanceRequest request)
		{
			this.Request = request;
			this.Url = "item/enhance";
		}

		public ItemEnhanceRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the request held since construction, using its ids as they are at call time.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Replaces any earlier Response.
			this.Response = serializer.Deserialize<ItemEnhanceResponse>(bytes);
		}

		// レスポンス取得用
		public ItemEnhanceResponse ApiResponse { get {return (ItemEnhanceResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
