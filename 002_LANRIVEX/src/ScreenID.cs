/// <summary>
/// 仕様書の番号で書く画面ID。ApiErrorConfig.eSCREENID にキャストして使い、
/// エラー設定の CSV ではこの数値で書く。
/// </summary>
public enum ScreenID
{
	/// <summary>
	/// ブロックリスト
	/// </summary>
	S0806 = 806,
	/// <summary>
	/// 仲間
	/// </summary>
	S0807 = 807,
}
