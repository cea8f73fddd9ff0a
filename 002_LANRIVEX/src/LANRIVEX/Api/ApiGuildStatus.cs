/*
 * Sends a GuildStatusRequest to the guild/update_status path, so this Status class drives an
 * update. The request is MessagePack-encoded in Serialize, and the reply is decoded into a
 * GuildStatusResponse in Deserialize.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildStatus : ApiBase
	{
		public ApiGuildStatus(GuildStatusRequest request)
		{
			this.Request = request;
			this.Url = "guild/update_status";
		}

		public GuildStatusRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the full request object as it stands when this is called.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts this stored value back.
			this.Response = serializer.Deserialize<GuildStatusResponse>(bytes);
		}

		// レスポンス取得用
		public GuildStatusResponse ApiResponse { get {return (GuildStatusResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
