/*
 * Pairs a GuildMembershipInvitationRejectRequest with the guild_membership_invitation/reject path.
 * Serialize encodes the request with MessagePack, and Deserialize decodes the reply into a
 * GuildMembershipInvitationRejectResponse, which ApiResponse exposes.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipInvitationReject : ApiBase
	{
		public ApiGuildMembershipInvitationReject(GuildMembershipInvitationRejectRequest request)
		{
			this.Request = request;
			this.Url = "guild_membership_invitation/reject";
		}

		public GuildMembershipInvitationRejectRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// The request is encoded as it stands at call time, so edits to the same object made
			// after construction still reach the wire.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// A fresh serializer is made per call, so nothing is shared between calls.
			this.Response = serializer.Deserialize<GuildMembershipInvitationRejectResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipInvitationRejectResponse ApiResponse { get {return (GuildMembershipInvitationRejectResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
