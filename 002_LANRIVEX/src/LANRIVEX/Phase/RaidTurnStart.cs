/*
 * Opens a turn. Awake sets the turn-start state, sound and enemy HP display, computes the turns
 * left, then takes one of two paths. On the first turn it lays out the command buttons and header
 * at once, so IsFinished can finish immediately. On later turns it starts
 * AfterSecondTurnDirection, and IsFinished waits both 2 seconds and for that coroutine to set
 * EndDirection. On finishing, IsFinished opens the shuffle footer unless in auto or tutorial, and
 * plays the LIMITTURN_CLOSE header tween when three or fewer turns remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Fields;

namespace LANRIVEX.Phase
{
	public class RaidTurnStart : PhaseBase
	{
		float waitTime;
		byte leftturn;
		bool EndDirection;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFaintField) {
				G.g_stageTask.m_fieldModel.SetTargetColor(eBGCOLOR.FAINT);
			}

			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);

			//Rコーデックだけ、Activeじゃない認識にしたので、ここで有効にする
			G.g_stageTask.m_enemies.SetActiveHp(true);

			// Turns left including this one, floored at 0: LimitTurn 10 and turn 8 give 10 - 7 =
			// 3. It is set before the coroutine starts because that coroutine reads it.
			leftturn = (byte)Math.Max(0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn - 1));

			// 兵科の全回復条件が満たされていなかった場合は、
			//ターン開始時に再度設定するように修正
			G.g_stageTask.ForceUpdateHpBuff();
			
			if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn) {
				// StartCoroutine runs the coroutine up to its first yield right away, so the
				// limit-turn effect plays during Awake.
				G.dataloadManager.StartCoroutine(AfterSecondTurnDirection());
				waitTime = 2f;
				EndDirection = false;
				return;
			}

			// 画面外にコマンドをずらしておく.
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);

			foreach (var player in G.g_stageTask.m_players.Values) {
				player.clearCommands();
			}
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);
			waitTime = 0f;
			EndDirection = true;
		}

		public void LateUpdate()
		{
			// Decrements even below zero; IsFinished only tests waitTime <= 0.
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if (waitTime <= 0f && EndDirection) {

				if( !G.g_stageTask.m_isAuto &&
                    G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL){
    				G.g_stageTask.BattleFooter.PlayShuffleTween( BattleFooterController.eSHUFFLE_TWEEN.OPEN );
				}

				if (leftturn <= 3) {
					G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE);
				}
				
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			} else {
				return false;
			}
		}

		private IEnumerator AfterSecondTurnDirection()
		{
			G.g_stageTask.CommandInput.PlaySkillCommandsTween( CommandInputController.eSKILLCOMMAND_TWEEN.DOWN );

	        // リミットターンの演出.
	        G.g_stageTask.PlayLimitTurnEffect(leftturn);
			
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

			// The rest of this method runs only after the deal rendition finishes, and
			// EndDirection stays false until then.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());
			
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);
			
			foreach (var player in G.g_stageTask.m_players.Values) {
				player.clearCommands();
			}
			
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);
			EndDirection = true;
		}
		

	}
}
