/*
 * Sends a refresh call for one category. RefreshRequest carries a
 * RefreshCategory.RefreshCategoryName value under category. Serialize packs it as MessagePack, and
 * Deserialize stores the reply as RefreshResponse in the inherited Response.
 */
namespace LANRIVEX.Api
{
	public class ApiRefresh : ApiBase
	{
		public ApiRefresh(RefreshRequest request)
		{
			this.Request = request;
			this.Url = "refresh";
		}
		public RefreshRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only Category is serialized, so the chosen enum value picks what is refreshed.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<RefreshResponse>(bytes);
		}
		public RefreshResponse ApiResponse { get { return (RefreshResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class RefreshRequest
	{
		/// <summary>
		/// リフレッシュカテゴリ名
		/// </summary>
		[Belterio.Serialization.SerializeInfo("category", false)]
		public LANRIVEX.Api.RefreshCategory.RefreshCategoryName Category { get; set; }
	}

	/// <summary>
	/// リフレッシュ 入れ物
	/// </summary>
	[System.Serializable]
	public class RefreshResponseData
	{
		/// <summary>
		/// AP更新用
		/// </summary>
		[Belterio.Serialization.SerializeInfo("stones", false)]
		public LANRIVEX.Api.Stones StonesNullable { get; set; }

		/// <summary>
		/// AP更新用
		/// </summary>
		public LANRIVEX.Api.Stones Stones { get { return this.StonesNullable; } }
	}

	/// <summary>
	/// リフレッシュ
	/// </summary>
	[System.Serializable]
	public class RefreshResponse : ApiResponseBase
	{
		/// <summary>
		/// Value.StonesNullable is filled from the stones key. Its Stones property returns that
		/// same reference with no fallback, so Stones is null whenever StonesNullable is null.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RefreshResponseData Value { get; set; }
	}
}
