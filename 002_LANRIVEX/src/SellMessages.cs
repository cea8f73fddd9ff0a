/// <summary>
/// 一括売却(TaskType.SELL)へ送るメッセージ
/// </summary>
public static class SellMessages
{
	public enum PostMessage : ushort
	{
		/// <summary>売却が確定した</summary>
		ON_SELL_CONFIRMED = 10000,
	}
}
