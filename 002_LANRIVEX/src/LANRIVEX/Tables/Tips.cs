namespace LANRIVEX.Tables
{
	/// <summary>
	/// TIPS(読み込み中のヒント)
	/// </summary>
	public static class Tips
	{
		/// <summary>
		/// Where the game is when tips are shown; Boss is the older name of BOSS.
		/// </summary>
		public enum eSTAGESTATE : byte
		{
			NONE = 0,
			DOWNLOAD_DIR,
			PUSH_START,
			TUTORIAL,
			START,
			AREA,
			BATTLE,
			BOSS,

			Boss = BOSS,
		}
	}
}
