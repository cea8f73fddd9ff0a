/*
 * Defines the user/profile call and its data. The constructor stores a request holding a friend
 * code, Serialize packs it with MessagePack, and Deserialize reads the reply into
 * UserProfileResponse, whose body holds the profile. ApiResponse casts the stored Response back to
 * that type. onSetParameter stays empty because every field comes from the typed reply.
 */
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// Reads a player's profile by friend code at "user/profile".
	/// </summary>
	public class ApiUserProfile : ApiBase
	{
		public ApiUserProfile(UserProfileRequest request)
		{
			this.Request = request;
			this.Url = "user/profile";
		}
		/// <summary>
		/// Only the constructor sets this, and Serialize packs it as is.
		/// </summary>
		public UserProfileRequest Request { get; private set; }
		public override byte[] Serialize()
		{
			var serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
			var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Each call replaces any earlier Response.
			this.Response = serializer.Deserialize<UserProfileResponse>(bytes);
		}
		/// <summary>
		/// Null until Deserialize has stored a reply.
		/// </summary>
		public UserProfileResponse ApiResponse { get { return (UserProfileResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class UserProfileRequest
	{
		/// <summary>
		/// フレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }
	}

	/// <summary>
	/// プロフィール
	/// </summary>
	[System.Serializable]
	public class UserProfileResponseData
	{
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCode { get; set; }

		[Belterio.Serialization.SerializeInfo("name", false)]
		public string Name { get; set; }

		[Belterio.Serialization.SerializeInfo("comment", false)]
		public string Comment { get; set; }

		[Belterio.Serialization.SerializeInfo("level", false)]
		public int Level { get; set; }

		[Belterio.Serialization.SerializeInfo("total_power", false)]
		public int TotalPower { get; set; }

		/// <summary>
		/// リーダーのクラス
		/// </summary>
		[Belterio.Serialization.SerializeInfo("leader_class_code", false)]
		public int LeaderClassCode { get; set; }

		[Belterio.Serialization.SerializeInfo("character_attribute_infos", false)]
		public List<CharacterAttributeInfo> CharacterAttributeInfos { get; set; }

		/// <summary>
		/// 最後に遊んだステージ（無ければ null）
		/// </summary>
		[Belterio.Serialization.SerializeInfo("last_master_stage_id", false)]
		public int? LastMasterStageIdNullable { get; set; }
	}

	/// <summary>
	/// Wraps the profile under the response key, next to the error code and notifications from
	/// ApiResponseBase.
	/// </summary>
	[System.Serializable]
	public class UserProfileResponse : ApiResponseBase
	{
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.UserProfileResponseData Value { get; set; }
	}
}
