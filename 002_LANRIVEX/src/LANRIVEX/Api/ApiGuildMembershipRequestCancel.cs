/*
 * Sends a GuildMembershipRequestCancelRequest to guild_membership_request/cancel and decodes the
 * MessagePack reply into a GuildMembershipRequestCancelResponse. ApiResponse reads that result
 * back from the base Response.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildMembershipRequestCancel : ApiBase
	{
		public ApiGuildMembershipRequestCancel(GuildMembershipRequestCancelRequest request)
		{
			this.Request = request;
			this.Url = "guild_membership_request/cancel";
		}

		/// <summary>
		/// The setter is private and only the constructor fills it, so one instance always targets
		/// the request it was built with.
		/// </summary>
		public GuildMembershipRequestCancelRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts Response to this type and would throw InvalidCastException on any
			// other type, so the two must match.
			this.Response = serializer.Deserialize<GuildMembershipRequestCancelResponse>(bytes);
		}

		// レスポンス取得用
		public GuildMembershipRequestCancelResponse ApiResponse { get {return (GuildMembershipRequestCancelResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
