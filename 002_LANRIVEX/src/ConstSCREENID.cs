/// <summary>
/// 画面に属さない画面ID。ApiErrorConfig.eSCREENID にキャストして使う。
/// </summary>
public enum ConstSCREENID
{
	/// <summary>
	/// 通信エラーを表示しない（裏での更新）。エラー設定の CSV では -1
	/// </summary>
	NET_IGNORE = -1,
}
