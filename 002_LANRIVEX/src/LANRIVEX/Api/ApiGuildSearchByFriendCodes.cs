/*
 * Sends a list of friend codes to guild/search_by_friend_codes. Serialize encodes the held
 * GuildSearchByFriendCodesRequest with MessagePack, and Deserialize turns the reply into a
 * GuildSearchByFriendCodesResponse read through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiGuildSearchByFriendCodes : ApiBase
	{
		public ApiGuildSearchByFriendCodes(GuildSearchByFriendCodesRequest request)
		{
			this.Request = request;
			this.Url = "guild/search_by_friend_codes";
		}

		public GuildSearchByFriendCodesRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// The FriendCodes list is read at call time, so entries added to it after construction
			// are sent too.
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// Replaces Response with the typed reply.
			this.Response = serializer.Deserialize<GuildSearchByFriendCodesResponse>(bytes);
		}

		// レスポンス取得用
		public GuildSearchByFriendCodesResponse ApiResponse { get {return (GuildSearchByFriendCodesResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
