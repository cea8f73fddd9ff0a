/*
 * Posts a GuildMembershipRequestApplyRequest to guild_membership_request/apply. Serialize encodes
 * the held request with MessagePack, Deserialize turns the reply into a
 * GuildMembershipRequestApplyResponse, and ApiResponse hands it back typed.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipRequestApply : ApiBase
	{
		public ApiGuildMembershipRequestApply(GuildMembershipRequestApplyRequest request)
		{
			this.Request = request;
			this.Url = "guild_membership_request/apply";
		}

		public GuildMembershipRequestApplyRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encoding happens on each call, not in the constructor, so it reflects the request's
			// current GuildId.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// The decoded object replaces any earlier Response.
			this.Response = serializer.Deserialize<GuildMembershipRequestApplyResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipRequestApplyResponse ApiResponse { get {return (GuildMembershipRequestApplyResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
