/*
 * Sends a GuildMembershipRequestRejectRequest, which names a user by friend code, to
 * guild_membership_request/reject. The MessagePack reply is decoded into a
 * GuildMembershipRequestRejectResponse and exposed through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipRequestReject : ApiBase
	{
		public ApiGuildMembershipRequestReject(GuildMembershipRequestRejectRequest request)
		{
			this.Request = request;
			this.Url = "guild_membership_request/reject";
		}

		public GuildMembershipRequestRejectRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the request held since construction, reading its FriendCode at this moment
			// rather than when the object was built.
			return serializer.Serialize(this.Request);
		}

		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// A new serializer is made per call, so no state carries over.
			this.Response = serializer.Deserialize<GuildMembershipRequestRejectResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipRequestRejectResponse ApiResponse { get {return (GuildMembershipRequestRejectResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
