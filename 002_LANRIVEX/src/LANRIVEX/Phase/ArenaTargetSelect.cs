/*
 * Drives the 12-second target selection phase. Awake hides the name plates and HP buff gauges,
 * dims the ground UI to half alpha, and sets up the target lines for both teams. It also points
 * the local player at the enemy obelisk and starts enemy command input with a 10-second timer.
 * LateUpdate counts down, updating the gauge, until the last second or a TARGET_TO_COMMAND
 * transition ends command input. Once time runs out, IsFinished clears the transition and shows
 * the name plates and the local player's line again.
 */
using UniLinq;
using UnityEngine;

namespace LANRIVEX.Phase
{



	//------------------------------------------------------------------------------
	//アリーナフェーズ１：能力選択
	//------------------------------------------------------------------------------
	/// <summary>
	/// 能力選択フェーズ
	/// <remarks>
	/// ・能力エフェクト表示
	/// ・能力選択時間待ち
	/// </remarks>
	/// </summary>
	public class ArenaTargetSelect : PhaseBase
	{
		/// <summary>
		/// Total phase length. With 12, commandStartTime is 11 and the command input time passed on
		/// is 12 - 1 - 1 = 10 seconds.
		/// </summary>
		const float WAIT_TIME = 12.0f;

		float waitTime;		/// 能力選択待ち時間＆更新用変数

        bool isShowCommand;

		public ArenaTargetSelect()
		{
		}

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;
			G.g_stageTask.SendDebugString ((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString () + ":" + "Awake"));

			// Ground UI alpha stays at 0.5 until ArenaTierChange sets it back to 1.0.
			G.g_stageTask.groundUIController.SetAlpha(0.5f);

			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false);

			foreach (Units.eLANETYPE key in G.g_stageTask.GetMyTeam().Members.Keys)
			{
				G.g_stageTask.TargetLine.SetStartNodeForArena(key, G.g_stageTask.GetMyTeamTargetNode(key));
			}

			foreach (var m_Team in G.g_stageTask.UserNamePlates.Keys)
			{
				foreach (Task.UserNamePlate np in G.g_stageTask.UserNamePlates[m_Team].Values)
				{
					np.SetActive(false);
				}
			}

			foreach (var npcId in G.g_stageTask.GetEnemyTeam().FrontNpcIDs)
			{
				G.g_stageTask.TargetLine.SetEnemyNode(npcId.Key, TargetLineComponent.eObject.START, G.g_stageTask.m_units[npcId.Value].GetNodeTransform(LANRIVEX.Units.eMODELNODES.BODY).gameObject);
			}

			foreach (Units.eLANETYPE key in G.g_stageTask.GetEnemyTeam().Members.Keys)
			{
				G.g_stageTask.TargetLine.SetEnemyNode(key, TargetLineComponent.eObject.END, G.g_stageTask.GetEnemyTeamTargetNode(key));
			}

			G.g_stageTask.ArenaCameraChange(LANRIVEX.Task.eARENACAMERAINDEX.TARGET);

			waitTime = WAIT_TIME;

			float commandStartTime = WAIT_TIME - 1.0f;

			G.g_stageTask.m_enemies.SetCommandInputTime(commandStartTime - 1.0f);
			G.g_stageTask.m_enemies.UpdatePartsButton(G.g_stageTask.GetEnemyTeam());

            isShowCommand = false;

            // All lines start hidden; IsFinished shows only the local player's lane line.
            G.g_stageTask.TargetLine.SetAllActive(false);
			G.g_stageTask.TargetLine.SetEnemyAllActive(false);

            G.g_stageTask.GetMyPlayerController().setTarget(G.g_stageTask.GetEnemyTeam().Obelisk.NpcID);
			// Start-position arc heights are used during selection; IsFinished switches to
			// myTeamTargetArcHeight and enemyTeamTargetArcHeight.
			G.g_stageTask.TargetLine.SetArcHeight(G.g_stageTask.myTeamTargetStartPos.arcHeight);
			G.g_stageTask.TargetLine.SetEnemyArcHeight(G.g_stageTask.enemyTeamTargetStartPos.arcHeight);

			G.g_stageTask.SetOtherPlayerTarget();
		}

		public void LateUpdate()
		{
			// UI更新
			waitTime -= Time.deltaTime;
			// After time runs out, LateUpdate only keeps counting down, so IsFinished keeps
			// returning true.
			if (waitTime <= 0.0f) {
				return;
			}

            // 開始間際or遷移通知で
            if (1.0f >= waitTime || G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == Task.ePHASE_TRANSITION.TARGET_TO_COMMAND)
            {
                // Clamping means a transition notice ends the phase about one second later. For
                // example, a notice with 7 seconds left sets waitTime to 1.
                if (1.0f < waitTime) { waitTime = 1.0f; }

                // Command input is closed only once per phase, on the first frame of this branch.
                if (isShowCommand == false)
                {
                    // コマンド入力開始
                    G.g_stageTask.m_enemies.EndCommandInput();
                    // The line end is moved only when the player's target exists in m_units;
                    // otherwise the node stays as it was.
                    if (G.g_stageTask.m_units.ContainsKey(G.g_stageTask.GetMyPlayerController().m_target))
                    {
                        G.g_stageTask.TargetLine.SetNode(G.g_stageTask.GetMyPlayerController().userinfo.lane, TargetLineComponent.eObject.END, G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(LANRIVEX.Units.eMODELNODES.BODY).gameObject);
                    }
                    isShowCommand = true;
                }

            }
			//残り時間表示（１秒前以降から）
			else
			{
				// Shows the time minus the closing second: 11 seconds left shows 10, and just over
				// 1 second left shows about 0, so the gauge empties when command input closes.
				G.g_stageTask.m_enemies.UpdateGauge(waitTime - 1.0f);
			}
		}

		public bool IsFinished()
		{
			if (waitTime <= 0) {

                // 遷移中の場合フェーズ遷移を終了させる
                if (G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != Task.ePHASE_TRANSITION.COMMAND_TO_CUTIN)
                {
                    // A COMMAND_TO_CUTIN transition is kept for the following phases; any other
                    // value is cleared to NONE.
                    G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = Task.ePHASE_TRANSITION.NONE;
                }

                G.g_stageTask.TargetLine.SetActive(G.g_stageTask.GetMyPlayerController().userinfo.lane, true);
				G.g_stageTask.TargetLine.SetArcHeight(G.g_stageTask.myTeamTargetArcHeight);
				G.g_stageTask.TargetLine.SetEnemyArcHeight(G.g_stageTask.enemyTeamTargetArcHeight);

                //ネームプレート表示
                foreach (var m_Team in G.g_stageTask.UserNamePlates.Keys)
                {
                    foreach (Task.UserNamePlate np in G.g_stageTask.UserNamePlates[m_Team].Values)
                    {
                        np.SetActive(true);
                    }
                }
				G.g_stageTask.SendDebugString ((G.g_stageTask.m_CurrentTurnInfo.m_NowPhase.ToString () + ":" + "Finished"));

				return true;
			}

			return false;
		}
	}
}
