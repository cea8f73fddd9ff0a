namespace LANRIVEX.Task
{
	/// <summary>
	/// SYSTEM_NOTICE is pinned to 250, well apart from the ordinary message types at 0 to 9.
	/// </summary>
	public enum eCHAT_MESSAGE_TYPE : byte
	{
		NONE = 0,
		CHANNEL,
		GUILD,
		BATTLE,
		WHISPER,
		GLOBAL,
		FEED,
		CHANNEL_FEED,
		GUILD_FEED,
		// システムのお知らせとフィードのログ
		SYSTEM,

		SYSTEM_NOTICE = 250,
	}
}
