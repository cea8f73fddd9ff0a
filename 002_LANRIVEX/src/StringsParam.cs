/// <summary>
/// 運営メッセージ(受け取り)の文字列ID
/// </summary>
public static class StringsParam
{
	public enum eDATA : uint
	{
		/// <summary>
		/// The following members count up from here, so _NUMBER is 2031636.
		/// </summary>
		SUCCESS_GET_BELONGINGS = 2031632,
		ALL_ALREADY_GOT_BELONGINGS,
		ALREADY_LIMIT_ALERT_GET_OTHER_BELONGINGS,
		PERIOD_OUT_ALERT_GET_OTHER_BELONGINGS,
		/// <summary>個数の前に付く文字</summary>
		_NUMBER,
	}
}
