/// <summary>
/// フィード(TaskType.FEED)へ送るメッセージ
/// </summary>
public static class FeedMessages
{
	public enum PostMessage : ushort
	{
		/// <summary>フィードを作った (param は FeedArgument)</summary>
		ON_FEED_CREATED = 10000,
	}
}
