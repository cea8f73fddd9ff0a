/*
 * Builds monster clip names from the first two bytes that NyIDParser returns for the model ID. The
 * constructor reads them once and keeps them as type and number.
 */
using UnityEngine;

namespace LANRIVEX.Units
{
	/// <summary>
	/// モンスターのモーション (クリップ名はモデルIDの種類・番号から nm_TT_NNN_MMM)
	/// </summary>
	public class MonsterMotion : UnitMotion
	{
		private byte m_type;
		private byte m_number;

		public MonsterMotion(GameObject unitObject, uint modelid) : base(unitObject)
		{
			byte[] bytes = NyIDParser.PcNpcBytesFromID(modelid);
			m_type = bytes[0];
			m_number = bytes[1];
		}

		protected override string ClipName(eUNITMOTION motion)
		{
			return DataPathManager.NpcMotionName(m_type, m_number, motion);
		}
	}
}
