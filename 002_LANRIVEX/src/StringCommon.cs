/// <summary>
/// 共通の文字列ID
/// </summary>
public static class StringCommon
{
	public enum eID : uint
	{
		BATTLE_STAGE_CONFIRM_GIVEUP = 2031619,
	}
}
