/*
 * Sends a GuildMembershipRequestAcceptRequest to guild_membership_request/accept as MessagePack.
 * The reply is decoded into a GuildMembershipRequestAcceptResponse, which ApiResponse returns by
 * casting the stored Response.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipRequestAccept : ApiBase
	{
		public ApiGuildMembershipRequestAccept(GuildMembershipRequestAcceptRequest request)
		{
			this.Request = request;
			this.Url = "guild_membership_request/accept";
		}

		/// <summary>
		/// Only the constructor sets this. The caller's object is kept by reference, so the caller
		/// still holds and can change the same instance.
		/// </summary>
		public GuildMembershipRequestAcceptRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// It is stored as the base Response, so the cast in ApiResponse to this type succeeds.
			this.Response = serializer.Deserialize<GuildMembershipRequestAcceptResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipRequestAcceptResponse ApiResponse { get {return (GuildMembershipRequestAcceptResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
