namespace LANRIVEX.Api
{
	/// <summary>
	/// Guild search by name, recruitment and initiation. Each filter is nullable, so it can be left
	/// unset.
	/// </summary>
	public class ApiSearchGuild : ApiBase
	{
		public ApiSearchGuild(SearchGuildRequest request)
		{
			this.Request = request;
			this.Url = "guild/search";
		}
		public SearchGuildRequest Request { get; private set; }
		public override byte[] Serialize()
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			// Only the nullable properties are serialized. Name, Recruitment and Initiation are
			// read-only fallbacks that are not sent.
			return serializer.Serialize(this.Request);
		}
		public override void Deserialize(byte[] bytes)
		{
		var serializer = new Belterio.Serialization.MsgPackSerializer();
			this.Response = serializer.Deserialize<SearchGuildResponse>(bytes);
		}
		/// <summary>
		/// Returns null until Deserialize has run.
		/// </summary>
		public SearchGuildResponse ApiResponse { get { return (SearchGuildResponse)this.Response; } }
		protected override void onSetParameter(System.Collections.IDictionary response)
		{
		}
	}

	/// <summary>
	/// リクエストボディ
	/// </summary>
	[System.Serializable]
	public class SearchGuildRequest
	{
		/// <summary>
		/// 検索 ギルド名(部分一致) nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("name", false)]
		public string NameNullable { get; set; }

		/// <summary>
		/// 検索 ギルド名(部分一致)
		/// </summary>
		public string Name { get { return this.NameNullable ?? string.Empty; } }

		/// <summary>
		/// 検索 募集条件(1:全応募OK 2:要相談) nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("recruitment", false)]
		public int? RecruitmentNullable { get; set; }

		/// <summary>
		/// 検索 募集条件(1:全応募OK 2:要相談)
		/// </summary>
		public int Recruitment { get { return this.RecruitmentNullable ?? 0; } }

		/// <summary>
		/// 検索 加入条件(1:無条件 2:ランク指定) nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("initiation", false)]
		public int? InitiationNullable { get; set; }

		/// <summary>
		/// 検索 加入条件(1:無条件 2:ランク指定)
		/// </summary>
		public int Initiation { get { return this.InitiationNullable ?? 0; } }
	}

	/// <summary>
	/// ギルド 検索
	/// </summary>
	[System.Serializable]
	public class SearchGuildResponseData
	{
		/// <summary>
		/// ギルド一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("guild_summaries", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.GuildSummary> GuildSummaries { get; set; }
	}

	/// <summary>
	/// ギルド 検索
	/// </summary>
	[System.Serializable]
	public class SearchGuildResponse : ApiResponseBase
	{
		/// <summary>
		/// The reply uses the same GuildSummary list as guild/recommend.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.SearchGuildResponseData Value { get; set; }
	}
}
