namespace LANRIVEX.Fields
{
	/// <summary>
	/// フィールドの背景色
	/// </summary>
	public enum eBGCOLOR : byte
	{
		/// <summary>
		/// RESET is the default of 0, and FAINT is 1.
		/// </summary>
		RESET = 0,
		FAINT,
	}
}
