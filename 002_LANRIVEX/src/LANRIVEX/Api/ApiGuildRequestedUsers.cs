/*
 * Calls guild/requested_users with no request body and decodes the MessagePack reply into a
 * GuildRequestedUsersResponse. ApiResponse exposes its user list once Deserialize has run.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildRequestedUsers : ApiBase
	{
		public ApiGuildRequestedUsers()
		{
			this.Url = "guild/requested_users";
		}

		public override byte[] Serialize()
		{
			// There is nothing to send, because the constructor takes no request; null is
			// returned.
			return null;
		}

		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<GuildRequestedUsersResponse>(bytes);
		}

		// レスポンス取得用
		public GuildRequestedUsersResponse ApiResponse { get {return (GuildRequestedUsersResponse)this.Response;} }
		
		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
