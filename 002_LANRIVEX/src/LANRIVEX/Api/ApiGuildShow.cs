/*
 * Requests one guild by id from guild/show. It encodes a GuildShowRequest with MessagePack and
 * decodes the reply into a GuildShowResponse, which ApiResponse returns typed.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildShow : ApiBase
	{
		public ApiGuildShow(GuildShowRequest request)
		{
			this.Request = request;
			this.Url = "guild/show";
		}

		public GuildShowRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the request held from the constructor; if GuildId was never set, it reads as
			// the int default 0.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// This matches the type that ApiResponse casts to.
			this.Response = serializer.Deserialize<GuildShowResponse>(bytes);
		}

		// レスポンス取得用
		public GuildShowResponse ApiResponse { get {return (GuildShowResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
