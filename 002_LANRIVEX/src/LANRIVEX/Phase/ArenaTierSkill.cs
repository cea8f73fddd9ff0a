/*
 * Plays tier change skills by draining the list under key 255 in
 * arenaNextTurnInfo.tierCommands.arenaCommands from the front, one command every 1.5 seconds.
 * While the list is played, ArenaObeliskHpBuff.IsTier is true. IsFinished waits for an empty list,
 * no obelisk action and an elapsed interval, and then clears IsTier, forces an HP buff update and
 * opens the footer shuffle tween. With no such key the phase finishes at once, but it still
 * refreshes the HP buff and opens the footer.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{



//------------------------------------------------------------------------------
//アリーナフェーズ６：ティア変更時スキル
//------------------------------------------------------------------------------
	/// <summary>
	/// ティア変更時スキルフェーズ
	/// </summary>
	public class ArenaTierSkill : PhaseBase
	{

		private float m_commandWaitTime;
		//コマンドを使用するプレイヤーのキー
		private byte m_key = 255;

		public ArenaTierSkill() {}

		public void Awake()
		{
			if (!G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(m_key))
			{
				return;
			}
			// Set only when the key exists, and the early-return path of IsFinished leaves it
			// unchanged.
			G.g_stageTask.ArenaObeliskHpBuff.IsTier = true;

			m_commandWaitTime = 0.0f;

			G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.DEFAULT);
		}

		public void LateUpdate()
		{
			if (!G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(m_key))
			{
				return;
			}

			if (m_commandWaitTime > 0.0f)
			{
				m_commandWaitTime -= Time.deltaTime;
				return; //次のコマンド開始まで経過待ち
			}

			if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[m_key].Count <= 0)
			{
				return;
			}

			//指定のキャラにコマンドリストに入っているコマンドの使用を指示する
			Task.Command cmd = G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[m_key][0];
			G.g_stageTask.m_units[cmd.m_casterid].UseCommand(cmd);

			//コマンドリストの終端を消化
			G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[m_key].RemoveAt(0);

			//消化後のインターバルタイムをリセット
			m_commandWaitTime = 1.5f;
		}

		public bool IsFinished()
		{
			if (!G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands.ContainsKey(m_key))
			{
				G.g_stageTask.ForceUpdateHpBuff();
				G.g_stageTask.BattleFooter.PlayShuffleTween(Controller.BattleFooterController.eSHUFFLE_TWEEN.OPEN, null);
				return true;
			}

			if (G.g_stageTask.arenaNextTurnInfo.tierCommands.arenaCommands[m_key].Count > 0)
			{
				return false;
			}

			if (G.g_stageTask.IsObeliskAction())
			{
				return false;
			}

			// Unlike ArenaTaunt, the interval must also elapse here. For example, two commands are
			// issued about 0 and 1.5 seconds in, so the phase ends no sooner than about 3 seconds.
			if (m_commandWaitTime > 0.0f)
			{
				return false;
			}

			G.g_stageTask.ArenaObeliskHpBuff.IsTier = false;
			G.g_stageTask.ForceUpdateHpBuff();
			G.g_stageTask.BattleFooter.PlayShuffleTween(Controller.BattleFooterController.eSHUFFLE_TWEEN.OPEN, null);
			return true;
		}
	}
}
