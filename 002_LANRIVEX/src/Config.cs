/// <summary>
/// configdata のパラメータIDと、設定に関わる文字列ID
/// </summary>
public static class Config
{
	/// <summary>
	/// Each member's value is the parameter id itself, obtained with a cast to uint.
	/// </summary>
	public enum ParamId : uint
	{
		/// <summary>アリーナランキングの取得件数</summary>
		PVP_RANKING_MAX = 24640,
		/// <summary>アリーナの推奨装備との戦闘力差の許容値</summary>
		PVP_RECOMMENT_MARGIN = 24641,
	}

	/// <summary>
	/// Values are string ids, obtained with a cast to uint.
	/// </summary>
	public enum CommonText : uint
	{
		ARENA_ROLE_NG_MESSAGE = 2031620,
		ARENA_POINT_ENTRY_WARNING_MESSAGE = 2031621,
	}
}
