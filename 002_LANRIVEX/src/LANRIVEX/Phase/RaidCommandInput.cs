/*
 * Runs the command-input phase of a raid turn. Awake sets a 12-second countdown, adds extra time
 * in training stages, and shows training tips. In auto mode it also asks a CommandSelector for a
 * skill and pushes that skill's button. LateUpdate counts the timer down, updates the gauge and
 * closes the shuffle footer 2.5 seconds before the end. IsFinished decides any reserved command
 * once time is up, but it returns true only after PhaseTransition reads COMMAND_TO_CUTIN.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Managers;
namespace LANRIVEX.Phase
{
	public class RaidCommandInput : PhaseBase
	{
		/// <summary>
		/// Seconds left on the input countdown; it feeds the gauge every frame and can drop below
		/// zero.
		/// </summary>
		float waitTime;
		/// <summary>
		/// Set only in auto mode and never cleared, so once the auto delay has passed, the auto
		/// block in LateUpdate runs again on every later frame.
		/// </summary>
		bool isAuto;
		/// <summary>
		/// Delay before an auto-picked command is decided: 3 seconds in auto mode, otherwise 0.
		/// </summary>
		float AutoWaitTime;
		/// <summary>
		/// Countdown to closing the shuffle footer; 0 means it has already fired or was cancelled.
		/// </summary>
		float shuffleCloseTime;

		public RaidCommandInput ()
		{
		}

		public void Awake() 
		{
		  	G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Awake");
			G.g_stageTask.CameraChange(eCAMERAINDEX.COMMAND);
			// The local countdown and the timeout passed to CommandInput both start at 12 seconds
			// and get the same training extension; with a 5-second extension, each becomes 17.
			float w_timeOut = 12f;
			waitTime = 12f;
			if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
				waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime(
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
					eTIPSPHASE.COMMAND_INPUT
				);
				w_timeOut += G.g_stageTask.m_TrainingTimeMaster.GetTime(
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
					eTIPSPHASE.COMMAND_INPUT
				);
				List<TrainingTipsDetail> t_messages = G.g_stageTask.m_TrainingTipsMaster.GetTips(
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
					eTIPSPHASE.COMMAND_INPUT
				);
				if(t_messages.Count > 0) {
					G.g_stageTask.m_BattleTipsController.SetMessages(t_messages);
				}
			}
			G.g_stageTask.CommandInput.SetCommandInputTime(G.g_stageTask.m_isAuto, w_timeOut);
			isAuto = false;
			AutoWaitTime = 0.0f;
			if(G.g_stageTask.m_isAuto)
			{
				isAuto = true;
				AutoWaitTime = 3f;
				// Auto mode builds the selector's input from the player's current target, the tier
				// table, the turn count and the state of the unit at key 100.
				var w_selector = new CommandSelector();
				w_selector.RegisterEnemyMarkCategoryPriority(
					G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target,
					G.g_stageTask.m_units[G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target].GetMarkDamageScaleList()
				);
				var w_selectorArg = new CommandSelectorArgs();
				w_selectorArg.TargetLocalNpcId = G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target;
				w_selectorArg.BeforeNpcSkillMarkCategory = eMARKCATEGORY.NONE;
				w_selectorArg.BeforeNpcSkillEffectType = eEFFECTTYPE.NONE;
				// The target id minus 100 indexes the tier's caution_region array, and a value of
				// 2 there marks the target as a counter region.
				int w_enemyLane = G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target - 100;
				w_selectorArg.IsTargetCounterRegion = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[w_enemyLane] == 2;
				w_selectorArg.IsTargetDifferentOtherUser = G.g_stageTask.IsTargetDifferentOtherUser();
				w_selectorArg.HpRatios = G.g_stageTask.GetPlayerHpRatioWithoutNpc();
				w_selectorArg.TierId = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID;
				// RemainTurn is the turn limit minus the current turn, narrowed to a byte.
				w_selectorArg.RemainTurn = (byte)(G.g_stageTask.LimitTurn - G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
				w_selectorArg.Tiredness = G.g_stageTask.m_units[(byte)100].Param.NowTiredness;
				w_selectorArg.BossHpRatio = G.g_stageTask.m_units[(byte)100].Param.LeftHpRatio();
				// A charge-attack turn needs a charge skill on the tier and the charge counter at
				// zero.
				w_selectorArg.IsChargeAttackTurn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 && G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn == 0;
				w_selectorArg.IsFaint = G.g_stageTask.m_units[(byte)100].IsFaint();
				
				var w_result = w_selector.Select(w_selectorArg, G.g_stageTask.CommandInput.GetActiveCommandButton());
				
				// Only the button push happens here; the command is decided later in LateUpdate,
				// after the 3-second auto delay, if the button state is RESERVED.
				w_result.skillButtonComponent.OnPushButton(); 
				
				TriLogger.LogW("---- choice:"+w_result.SetSkill.m_skillid+","+w_result.SetSkill.skillParam.oneLineSkillName);
			}

			// Example: with a 5-second training extension, waitTime is 17 and the shuffle closes
			// after 14.5 seconds.
			shuffleCloseTime = waitTime - 2.5f;
			// The shuffle opens only for manual play outside tutorials, but the close calls
			// further on run in every case.
			if(!G.g_stageTask.m_isAuto && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL) {
				G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN);
			}
			
			// Commands already reserved for this turn are put back on their buttons, except the
			// CENTER lane entry.
			foreach (var w_reservedCommand in G.g_stageTask.m_CurrentTurnInfo.ReservedCommands)
			{
				if(w_reservedCommand.Key==eUILANE.CENTER) { continue; }
				G.g_stageTask.CommandInput.ReserveButton(w_reservedCommand.Key,w_reservedCommand.Value);
			}
		}
		
		public void LateUpdate() 
		{
			if(AutoWaitTime>0)
			{
				AutoWaitTime-=Time.deltaTime;
			}
			// Once the auto delay has run out, a reserved command is decided. Zeroing
			// shuffleCloseTime also stops the close countdown below.
			if(isAuto && AutoWaitTime<=0)
			{
				if(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState==eSKILLBUTTONSTATE.RESERVED)
				{
					G.g_stageTask.OnPushCommandDecided();
				}
				AutoWaitTime = 0f;
				shuffleCloseTime = 0f;
			}
			// After the switch to cut-in is flagged, every frame drains the gauge and closes the
			// shuffle, and the countdown stops.
			if(G.g_stageTask.m_CurrentTurnInfo.PhaseTransition==ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				waitTime = 0f;
				shuffleCloseTime = 0f;
				G.g_stageTask.CommandInput.UpdateGauge(waitTime);
				G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
				return;
			}
			waitTime -= Time.deltaTime;
		    G.g_stageTask.CommandInput.UpdateGauge(waitTime);
			// The shuffle closes once, when this countdown crosses zero; setting it back to 0
			// keeps it from firing again.
			if(shuffleCloseTime > 0) {
				shuffleCloseTime -= Time.deltaTime;
				if(shuffleCloseTime <= 0) {
					G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
					shuffleCloseTime = 0;
				}
			}
			
		}

		public bool IsFinished() 
		{
			if (waitTime > 0f)
				return false;

			// When time runs out with a command still reserved, it is decided here, the same way
			// the auto path does it.
			if(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState==eSKILLBUTTONSTATE.RESERVED)
			{
				G.g_stageTask.OnPushCommandDecided();
			}
			// The phase stays open until PhaseTransition reads COMMAND_TO_CUTIN, even after the
			// timer has expired.
			if(G.g_stageTask.m_CurrentTurnInfo.PhaseTransition!=ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				return false;
			}
			if(G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING) {
				G.g_stageTask.m_BattleTipsController.ResetMessages();
			}
			G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
			
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase+":Finished");
			return true;
		}
	}
}
