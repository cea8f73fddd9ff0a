/*
 * When the turn info flags a faint recovery, resets the field colour, returns the main target to
 * fighting, removes its faint effect, passes the remaining tiredness ratio to the enemy display
 * and holds for one second. On a game-end notice or with no recovery flagged it does nothing and
 * finishes at once, since waitTime stays 0.
 */
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ボスの気絶が解けたターンに、気絶の表示を戻してボスを戦闘態勢に戻す
	/// </summary>
	public class RaidFaintRecover : PhaseBase
	{
		private float waitTime;

		public void Awake()
		{
			waitTime = 0.0f;

			//ゲーム終了の通知が来ていたため、処理を破棄し次に移行
			if (G.g_stageTask.m_IsPushGameEndReceive) return;
			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFaintRecover) return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FAINT_RECOVER;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.m_fieldModel.ResetColor();
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Fighting();
			// The guard skips the removal when no effect id is stored for the main target; the
			// whole map is cleared either way.
			if (G.g_stageTask.m_faintEffectID.ContainsKey(G.g_stageTask.m_mainTarget))
			{
				G.g_stageTask.m_effectManager.RemoveEffect(G.g_stageTask.m_faintEffectID[G.g_stageTask.m_mainTarget]);
			}
			G.g_stageTask.m_faintEffectID.Clear();
			G.g_stageTask.m_enemies.FaintRecover(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());

			// Clearing the flag keeps the same recovery from being played again on a later turn.
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintRecover = false;
			waitTime = 1.0f;
		}

		public void LateUpdate()
		{
			if (waitTime > 0.0f)
			{
				waitTime -= Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			if (waitTime > 0.0f) return false;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
