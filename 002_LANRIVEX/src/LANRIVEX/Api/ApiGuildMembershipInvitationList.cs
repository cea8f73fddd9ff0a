/*
 * Wraps the parameterless guild_membership_invitation/list call. It sends no body, decodes the
 * MessagePack reply into a GuildMembershipInvitationListResponse, and hands that back through
 * ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipInvitationList : ApiBase
	{
		public ApiGuildMembershipInvitationList()
		{
			this.Url = "guild_membership_invitation/list";
		}

		public override byte[] Serialize()
		{
			// This call has no request object, so null is returned instead of encoded bytes.
			return null;
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// A new serializer is built on each call, so no state carries over between calls.
			this.Response = serializer.Deserialize<GuildMembershipInvitationListResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipInvitationListResponse ApiResponse { get {return (GuildMembershipInvitationListResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
