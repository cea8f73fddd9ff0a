namespace LANRIVEX.Task
{
	/// <summary>
	/// 招待の種類
	/// </summary>
	public enum InviteType : byte
	{
		/// <summary>
		/// Stored as a byte. NONE is 0, FRIEND is 1 and GUILD is 2.
		/// </summary>
		NONE = 0,
		FRIEND,
		GUILD,
	}
}
