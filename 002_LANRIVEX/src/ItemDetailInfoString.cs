/// <summary>
/// 装備詳細の文字列ID
/// </summary>
public enum ItemDetailInfoString : uint
{
	/// <summary>最大レベルでの残り経験値の表示</summary>
	REMAINING_EXP_NUMBER_LEVEL_MAX = 2031664,
}
