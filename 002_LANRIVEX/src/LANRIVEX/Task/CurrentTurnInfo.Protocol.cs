/*
 * Sets up turn state from server join data. The raid overload sets turn, skill cost, charge turns,
 * boss lane and tier. The arena overload sets only turn and skill cost. Both mark the first turn.
 */
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	public partial class CurrentTurnInfo
	{
		/// <summary>
		/// このターンに決まったスキル (ローカルNPCID毎)
		/// </summary>
		public Dictionary<byte, ProtocolSkill>	DecidedCommands			= new Dictionary<byte, ProtocolSkill>();

		/// <summary>
		/// アリーナの相手チームが決めたスキル
		/// </summary>
		public Dictionary<byte, ProtocolSkill>	EnemyDecidedCommands	= new Dictionary<byte, ProtocolSkill>();

		/// <summary>
		/// レイドに入った時のターン・ティア・コスト・溜め
		/// </summary>
		public void Initialize(JoinRoomInfo info)
		{
			m_CurrentTurn = (byte)info.m_Turn;
			m_IsFirstTurn = true;
			m_CurrentSkillCost = info.m_SkillCost;
			m_CurrentChargeTurn = info.m_ChargeTurn;
			m_CurrentBossLane = info.m_EnemyInfo.m_lane;
			m_CurrentTierID = info.m_TierID;
			// G.g_stageTask and its tier parameter holder must exist before this call, because the
			// Tier object is built from them here.
			m_CurrentTierTable = new Tier(G.g_stageTask.m_tierTableParamHolder, m_CurrentTierID);
		}

		/// <summary>
		/// アリーナに入った時 (再入室も同じ)
		/// </summary>
		public void Initialize(ProtocolArenaResponseJoinRoom protocol)
		{
			m_CurrentTurn = (byte)protocol.turn;
			m_IsFirstTurn = true;
			// Tier, charge turns and boss lane keep their earlier values on the arena path.
			m_CurrentSkillCost = protocol.skillCost;
		}
	}
}
