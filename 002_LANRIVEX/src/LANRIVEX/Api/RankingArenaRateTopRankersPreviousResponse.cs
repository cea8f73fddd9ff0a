/*
 * Holds only the reply types for the previous arena rate top-rankers data; no call class sits
 * here. The data class holds optional start and end times as int, which are read back with 0 in
 * place of a missing value. It also holds a Rankers list, the player's own ArenaRateRanker and an
 * ArenaHistory. For example, when start_at is absent, StartAtNullable stays null and StartAt
 * returns 0.
 */
namespace LANRIVEX.Api
{
	/// <summary>
	/// ラグナロクランクマッチ上位プレイヤー一覧レスポンス(遅延取得用)入れ物
	/// </summary>
	[System.Serializable]
	public class RankingArenaRateTopRankersPreviousResponseData
	{
		/// <summary>
		/// 開催期間(開始時間)nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("start_at", false)]
		public int? StartAtNullable { get; set; }

		/// <summary>
		/// 開催期間(開始時間)
		/// </summary>
		public int StartAt { get { return this.StartAtNullable ?? 0; } }

		/// <summary>
		/// 開催期間(終了時間)nullable
		/// </summary>
		[Belterio.Serialization.SerializeInfo("end_at", false)]
		public int? EndAtNullable { get; set; }

		/// <summary>
		/// 開催期間(終了時間)
		/// </summary>
		public int EndAt { get { return this.EndAtNullable ?? 0; } }

		/// <summary>
		/// 上位プレイヤー一覧
		/// </summary>
		[Belterio.Serialization.SerializeInfo("rankers", false)]
		public System.Collections.Generic.List<LANRIVEX.Api.ArenaRateRanker> Rankers { get; set; }

		/// <summary>
		/// 自分の順位
		/// </summary>
		[Belterio.Serialization.SerializeInfo("own", false)]
		public LANRIVEX.Api.ArenaRateRanker Own { get; set; }

		/// <summary>
		/// 最後に参加した開催のアリーナ履歴。ranking/arena_rate/top_ranker の同名フィールドと同じもの
		/// </summary>
		[Belterio.Serialization.SerializeInfo("arena_history", false)]
		public LANRIVEX.Api.ArenaHistory ArenaHistory { get; set; }
	}

	/// <summary>
	/// ラグナロクランクマッチ上位プレイヤー一覧レスポンス(遅延取得用)
	/// </summary>
	[System.Serializable]
	public class RankingArenaRateTopRankersPreviousResponse : ApiResponseBase
	{
		/// <summary>
		/// Value is read from the response key. Rankers, Own and ArenaHistory have no fallback, so
		/// each is null when its key is missing.
		/// </summary>
		[Belterio.Serialization.SerializeInfo("response", true)]
		public LANRIVEX.Api.RankingArenaRateTopRankersPreviousResponseData Value { get; set; }
	}
}
