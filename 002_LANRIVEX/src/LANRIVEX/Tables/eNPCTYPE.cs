namespace LANRIVEX.Tables
{
	/// <summary>
	/// NPCの種類 (値はDamage.Consts.NPC_TYPE_*と同じ)
	/// </summary>
	public enum eNPCTYPE : byte
	{
		NONE = 0,
		BOSS,			// ボス本体
		REGION,			// 部位 (予備なし)
		LESSER,			// 雑魚
		REGION_SPARE,	// 部位 (予備あり)
	}
}
