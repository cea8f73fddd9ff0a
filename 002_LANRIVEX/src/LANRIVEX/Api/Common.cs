namespace LANRIVEX.Api
{
	/// <summary>
	/// コントローラの変更値を受け取るコールバック.
	/// </summary>
	public delegate void ApiCompleteCallback(ApiBase data);

	/// <summary>
	/// API通信エラー時のコールバック.
	/// </summary>
	public delegate void ApiErrorCallback(ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction);
}
