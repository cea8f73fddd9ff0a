/*
 * Opens a tutorial turn after the first. It marks the phase, plays a sound, refills the own lane
 * player's cost by m_CurrentSkillCost, shows the new value, and then starts a coroutine on
 * G.dataloadManager. That coroutine lowers and disables the skill commands, waits for the redeal
 * animation, refreshes the buttons, clears every player's commands and updates the turn header.
 * IsFinished stays false until its last step sets EndDirection.
 */
using System.Collections;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアルの2ターン目以降の開始。コストを補給し、スキルを配り直す演出が終わるまで待つ
	/// </summary>
	public class Tutorial_BossTurnStart : PhaseBase
	{
		private bool EndDirection;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_TURN;
			G.audioManager.PlaySE(2000, eSOUNDPRIORITY.BATTLE_SE);

			PlayerController player = G.g_stageTask.m_players[G.g_stageTask.m_myLane];
			player.SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
			G.g_stageTask.BattleFooter.UpdateCost(player.NowCost);

			EndDirection = false;
			G.dataloadManager.StartCoroutine(AfterSecondTurnDirection());
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return EndDirection;
		}

		private IEnumerator AfterSecondTurnDirection()
		{
			G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
			G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());

			// Refreshed a second time so the buttons match the player after the redeal animation
			// rather than the state set before it.
			G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
			G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);

			foreach (var player in G.g_stageTask.m_players.Values)
			{
				player.clearCommands();
			}
			G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
			EndDirection = true;
		}
	}
}
