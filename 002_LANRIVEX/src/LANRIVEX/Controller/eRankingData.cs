namespace LANRIVEX.Controller
{
	/// <summary>
	/// ランキングで取る情報の種類
	/// </summary>
	public enum eRankingData : byte
	{
		/// <summary>
		/// NONE of these is implicit, each value is explicit, and NearRankers covers the player's
		/// own rank plus or minus 10.
		/// </summary>
		NearRankers = 0,        //一定範囲のランキング(ここでは自分のランキング順位を中心に+-10)
		TopRankersCurrent = 1,  //上位N件
		TopRankersPrevious = 2, //1期間前の上位N件
	}
}
