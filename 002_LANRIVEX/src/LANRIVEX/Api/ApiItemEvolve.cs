/*
 * Sends an ItemEvolveRequest holding one item id to item/evolve. The MessagePack reply is decoded
 * into an ItemEvolveResponse with cost and gold, exposed through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiItemEvolve : ApiBase
	{
		public ApiItemEvolve(ItemEvolveRequest request)
		{
			this.Request = request;
			this.Url = "item/evolve";
		}

		public ItemEvolveRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the held request at call time; if ItemId was never set, it reads as 0.
			return serializer.Serialize(this.Request);
		}

		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// A fresh serializer per call shares no state.
			this.Response = serializer.Deserialize<ItemEvolveResponse>(bytes);
		}

		// レスポンス取得用
		public ItemEvolveResponse ApiResponse { get {return (ItemEvolveResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
