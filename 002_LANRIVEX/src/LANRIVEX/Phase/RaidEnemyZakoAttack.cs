/*
 * Replays the minor enemies' attack commands one at a time, centre scene first, then left, then
 * right, with a 1.5 second gap. Each LateUpdate either counts down the gap or takes the first
 * command of the first non-empty scene, has its caster use it and removes it from the list. The
 * phase is skipped whole when a win has been pushed by game end or none of the three scenes has an
 * entry. Otherwise it ends once every list is empty and the stage reports no unit acting.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 雑魚の攻撃を中央・左・右の場面の順に、1.5秒おきに再生する
	/// </summary>
	public class RaidEnemyZakoAttack : PhaseBase
	{
		/// <summary>
		/// The order of this array sets the playback order, and both IsSkip and NextKey walk it.
		/// </summary>
		private static readonly byte[] m_keys = { StageTaskBase.ACTION_ATTACK_ZAKO_CENTER, StageTaskBase.ACTION_ATTACK_ZAKO_LEFT, StageTaskBase.ACTION_ATTACK_ZAKO_RIGHT };

		private float m_commandWaitTime;

		private bool IsSkip()
		{
			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN) return true;

			foreach (byte key in m_keys)
			{
				if (G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(key)) return false;
			}
			return true;
		}

		/// <summary>
		/// 次に再生するコマンドの場面。残っていなければ0
		/// </summary>
		private byte NextKey()
		{
			foreach (byte key in m_keys)
			{
				if (G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(key) && G.g_stageTask.m_DamageInfo.m_commands[key].Count > 0) return key;
			}
			return 0;
		}

		public void Awake()
		{
			if (IsSkip()) return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.ENEMYZAKOATTACK;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			m_commandWaitTime = 0.0f;
			G.g_stageTask.CameraChange(eCAMERAINDEX.BOSS_ATTACK);
		}

		public void LateUpdate()
		{
			if (IsSkip()) return;

			// A frame that brings the gap to zero or below still returns, so the next command
			// plays on the following frame. For example, with 2 centre commands and 1 left, they
			// play at about 0, 1.5 and 3.0 seconds.
			if (m_commandWaitTime > 0.0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}

			byte key = NextKey();
			if (key == 0) return;

			Command command = G.g_stageTask.m_DamageInfo.m_commands[key][0];
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);
			G.g_stageTask.m_DamageInfo.m_commands[key].RemoveAt(0);

			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if (IsSkip()) return true;
			// The gap after the last command is not waited out; only empty lists and IsAction
			// decide the end.
			if (NextKey() != 0) return false;
			if (G.g_stageTask.IsAction()) return false;

			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
