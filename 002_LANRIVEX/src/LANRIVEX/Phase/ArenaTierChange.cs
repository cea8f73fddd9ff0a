/*
 * Ends the tier change at once. Awake restores the ground UI to the full alpha that
 * ArenaTargetSelect had halved and calls TierChange on the friend and enemy obelisks, and
 * IsFinished always returns true.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{



//------------------------------------------------------------------------------
//アリーナフェーズ５：ティア変更
//------------------------------------------------------------------------------
	/// <summary>
	/// ティア変更フェーズ
	/// </summary>
	public class ArenaTierChange : PhaseBase
	{
		public ArenaTierChange() {}

		public void Awake()
		{
			G.g_stageTask.groundUIController.SetAlpha(1.0f);
			G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].TierChange();
			G.g_stageTask.m_units[G.g_stageTask.GetEnemyObelisk()].TierChange();

		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return true;
		}
	}
}
