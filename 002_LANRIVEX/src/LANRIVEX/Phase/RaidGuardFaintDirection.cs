/*
 * Plays the faint effect when the boss fainted in the guard scene ACTION_GUARD_FAINT. Awake resets
 * its flags, then returns without doing anything if a win has been pushed by game end, no faint
 * occurred, the faint scene is another one or the main target is already fainted. Otherwise it
 * starts the faint on the main target, updates the boss tiredness display and shows the guard-down
 * panel. IsFinished then waits 4 seconds, adds the lead log once and waits for the log's callback.
 */
using UnityEngine;
using LANRIVEX.Managers;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using StringTable = LANRIVEX.Tables.String;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ガードで起きた気絶(場面ACTION_GUARD_FAINT)の演出。このフェーズの場面で気絶していなければ何もせずに終わる
	/// </summary>
	public class RaidGuardFaintDirection : PhaseBase
	{
		private float waitTime;
		private bool isFaintDirection;
		private bool isShowLeadLog;
		private bool isFinishLeadLog;

		/// <summary>
		/// Callback handed to the lead log; it is the only place that lets IsFinished return true
		/// once the log is shown.
		/// </summary>
		private void FinishLeadLog()
		{
			isFinishLeadLog = true;
		}

		public void Awake()
		{
			waitTime = 0.0f;
			isFaintDirection = false;
			isShowLeadLog = false;
			isFinishLeadLog = false;

			if (G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN) return;
			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred) return;
			// Only an exact match with the guard scene goes on, so player-attack faints are left
			// to their own phase.
			if (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene != StageTaskBase.ACTION_GUARD_FAINT) return;
			if (G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint()) return;

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.GUARDFAINT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.CameraChange(eCAMERAINDEX.FAINT_SUCCESS);
			G.g_stageTask.m_faintBallController.EvaporateBall();
			G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].StartFaint();
			G.g_stageTask.m_enemies.InstantUpdateBossTired(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Param.LeftTiredRatio());
			G.g_stageTask.m_enemies.PlayFaintDirection();
			G.g_stageTask.m_spriteEffectManager.AddEffect(new SpriteEffectArgs("UI/Battle/Component/pre_Pnl_guardDown", G.g_uiCamera.transform));

			waitTime = 4.0f;
			isFaintDirection = true;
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
			if (!isFaintDirection) return true;
			if (waitTime > 0.0f) return false;

			// 気絶のログを出し、出し終わるまで待つ
			if (!isShowLeadLog)
			{
				G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
				G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(StringTable.ConvertString(75770), FinishLeadLog));
				// Set right after adding, so the repeated IsFinished checks add the log only once.
				isShowLeadLog = true;
			}
			if (!isFinishLeadLog) return false;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
