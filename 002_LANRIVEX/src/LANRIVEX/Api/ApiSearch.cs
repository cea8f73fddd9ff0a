namespace LANRIVEX.Api
{
	/// <summary>
	/// Friend search. The path is friendship/search even though the class name is just ApiSearch.
	/// </summary>
	public class ApiSearch : ApiBase
	{
		public ApiSearch(SearchRequest request)
		{
			this.Request = request;
			this.Url = "friendship/search";
		}
		public SearchRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// NameNullable and FriendCodeNullable are what get serialized. Name and FriendCode
			// carry no attribute and are never sent.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<SearchResponse>(bytes);
		}
		/// <summary>
		/// Returns null until Deserialize has run.
		/// </summary>
		public SearchResponse ApiResponse { get { return (SearchResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class SearchRequest
	{
		/// <summary>
		/// 検索 ユーザー名(部分一致) nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("name", false)]
		public string NameNullable { get; set; }

		/// <summary>
		/// 検索 ユーザー名(部分一致)
		/// </summary>
		public string Name { get { return this.NameNullable ?? string.Empty; } }

		/// <summary>
		/// 検索するフレンドコード
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friend_code", false)]
		public string FriendCodeNullable { get; set; }

		/// <summary>
		/// 検索するフレンドコード
		/// </summary>
		public string FriendCode { get { return this.FriendCodeNullable ?? string.Empty; } }
	}

	/// <summary>
	/// フレンド 検索
	/// </summary>
	[System.Serializable]
	public class SearchResponseData
	{
		/// <summary>
		/// ユーザー一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("friends", false)]
		public System.Collections.Generic.List<Friend> Friends { get; set; }
	}

	/// <summary>
	/// フレンド 検索
	/// </summary>
	[System.Serializable]
	public class SearchResponse : ApiResponseBase
	{
		/// <summary>
		/// Friends uses the unqualified type Friend, which resolves to LANRIVEX.Api.Friend inside
		/// this namespace.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public SearchResponseData Value { get; set; }
	}
}
