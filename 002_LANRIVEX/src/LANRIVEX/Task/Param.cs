namespace LANRIVEX.Task
{
	/// <summary>
	/// バトルのローカルNPCIDの区切り
	/// </summary>
	public static class Param
	{
		/// <summary>
		/// プレイヤーのローカルNPCIDはこれより小さい
		/// </summary>
		public const byte PLAYER_MAX = 10;

		/// <summary>
		/// ボス本体のローカルNPCID
		/// </summary>
		public const byte LOCAL_NPCID_BOSS = 100;
	}
}
