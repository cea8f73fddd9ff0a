/*
 * Wraps guild_membership_request/list, which takes no parameters. Serialize yields no body, and
 * Deserialize decodes the MessagePack reply into a GuildMembershipRequestListResponse for
 * ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipRequestList : ApiBase
	{
		public ApiGuildMembershipRequestList()
		{
			this.Url = "guild_membership_request/list";
		}

		public override byte[] Serialize()
		{
			// Null stands for an empty request body, since there is no Request property to encode.
			return null;
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<GuildMembershipRequestListResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipRequestListResponse ApiResponse { get {return (GuildMembershipRequestListResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
