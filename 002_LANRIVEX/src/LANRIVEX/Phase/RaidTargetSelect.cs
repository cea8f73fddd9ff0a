/*
 * Chooses the local player's target on the boss, either automatically or through a timed input
 * window. Awake picks auto mode when the stage is on auto, at most one part is selectable, or the
 * local lane's player fails IsAllCharacterAction; TargetSelector then picks and commits a target
 * at once. Otherwise the local lane moves to the target view and a countdown starts. LateUpdate
 * drives the gauge and closes input near the end, and IsFinished restores the lane and shows the
 * target line on time-out.
 */
using UnityEngine;
using System.Linq;

using LANRIVEX.Utils;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidTargetSelect : PhaseBase
	{
		
		/// <summary>
		/// Base input window in seconds. The gauge gets one second less, so it empties while a
		/// one-second tail remains.
		/// </summary>
		private const float WAIT_TIME = 10.0f;
		private float waitTime = 0.0f;
		private bool isShowCommand = false;
		private bool isAuto = false;

		public RaidTargetSelect()
		{
		}

		// 処理開始
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );
			
			G.g_stageTask.PlayerHpBuffGauge.SetActive( G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), false );

			// ボスのパーツ部位数を確認しておく
			int new_parts_max = G.g_stageTask.m_enemies.GetSelectPartsNum();

			// ボタンの表示更新
			G.g_stageTask.m_enemies.UpdatePartsButton();

			isAuto = G.g_stageTask.m_isAuto;
			if( new_parts_max <= 1 || !G.g_stageTask.m_players[G.g_stageTask.m_myLane].IsAllCharacterAction() )
			{
				isAuto = true;
			}

			if( isAuto )
			{
				var ts = new TargetSelector();
				byte target = ts.Select(
					G.g_stageTask.m_enemies.GetBossNpcidList(), 
					G.g_stageTask.m_enemies.GetZakoNpcidList()
					);
				G.g_stageTask.OnChangeTarget( target );
				G.g_stageTask.OnDecidedTarget();
				
				// ターゲットライン
				G.g_stageTask.TargetLine.SetNode( G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
				                                 G.g_stageTask.m_units[ G.g_stageTask.GetMyPlayerController().m_target ].GetNodeTransform( eMODELNODES.BODY ).gameObject
				                                 );

				foreach( var p in G.g_stageTask.m_players.Values )
				{
					p.clearCommands();
				}
				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, true );

				// In auto mode this second counts down only once PhaseTransition reaches
				// TARGET_TO_COMMAND, which gives the automatic result a short pause before the
				// phase ends.
				waitTime = 1.0f;
			}
			else
			{
				// ターゲット選択可能な場合のみ
				if( new_parts_max > 1 )
				{
					waitTime = WAIT_TIME;

					float gauge_time = 9.0f;

					if( G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING )
					{
						// In training stages the tier's extra time is added to both the timer and
						// the gauge. For example, 5 extra seconds gives waitTime 15 and gauge_time
						// 14, which keeps the one-second gap.
						waitTime += G.g_stageTask.m_TrainingTimeMaster.GetTime( 
							G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
							eTIPSPHASE.TARGET_SELECT
							);

						gauge_time += G.g_stageTask.m_TrainingTimeMaster.GetTime(
							G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
							eTIPSPHASE.TARGET_SELECT
							);

						// チュートリアルメッセージ
						{
							var tuto = G.g_stageTask.m_TrainingTipsMaster.GetTips( 
								G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID,
								eTIPSPHASE.TARGET_SELECT
								);

							if( tuto.Count > 0 )
							{
								G.g_stageTask.m_BattleTipsController.SetMessages( tuto );
							}
						}
					}

					G.g_stageTask.m_enemies.SetCommandInputTime( gauge_time );
				}

				// プレイヤーの表示を、ターゲット選択状態にする
				LaneGroupPosInfo targetLanePosInfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.TARGET_CENTER );
				// Moves the local lane root to the center slot of the target-select layout.
				// IsFinished moves it back to the normal layout.
				G.g_stageTask.m_playerLaneRoot[ G.g_stageTask.m_myLane ].transform.localPosition = targetLanePosInfo.getLanePosInfo( "center" ).pos;
				G.g_stageTask.m_playerLaneRoot[ G.g_stageTask.m_myLane ].transform.eulerAngles = targetLanePosInfo.getLanePosInfo( "center" ).angle;	

				G.g_stageTask.CameraChange( eCAMERAINDEX.TARGET );

				isShowCommand = false;
				G.g_stageTask.SetOtherPlayerTarget();

				// ターゲットラインは、とりあえず非表示
				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, false );
			}
		}

		public void LateUpdate()
		{
			if( isAuto )
			{
				// 同時選択された場合は、自動演出を少し待つ。
				if( G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.TARGET_TO_COMMAND )
				{
					waitTime -= Time.deltaTime;
					if( waitTime <= 0.0f )
					{
						return;
					}
				}
			}
			else
			{
				waitTime -= Time.deltaTime;

				// 時間切れ
				if( waitTime <= 0.0f ) return;

				// ゲージ残り１秒になったら、他の選択を受け付けない。
				// かつ、遅延していると他のフェーズに行きそう場合は、フェーズを進めないようにする
				if( waitTime <= 1.0f || G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.TARGET_TO_COMMAND ) 
				{
					// 待ち時間を１秒にする
					if( waitTime > 1.0f ) waitTime = 1.0f;

					// isShowCommand makes the closing steps run only once. They end the gauge
					// input, point the target line at the chosen unit if m_units holds it, and
					// clear every player's commands.
					if( isShowCommand == false )
					{
						G.g_stageTask.m_enemies.EndCommandInput();

						if( G.g_stageTask.m_units.ContainsKey( G.g_stageTask.GetMyPlayerController().m_target ) )
						{
							G.g_stageTask.TargetLine.SetNode( G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
							                                  G.g_stageTask.m_units[ G.g_stageTask.GetMyPlayerController().m_target ].GetNodeTransform( eMODELNODES.BODY ).gameObject );
						}

						// 攻撃コマンドが出来上がってしまう前に誰かが入力しても
						// 何もしないようにする
						foreach( var p in G.g_stageTask.m_players.Values )
						{
							p.clearCommands();
						}
						isShowCommand = true;
					}
				}
				else
				{
					// The gauge shows the time left before input closes. For example, waitTime 7.5
					// shows 6.5, and the gauge reaches 0 when one second remains.
					G.g_stageTask.m_enemies.UpdateGauge( waitTime-1.0f );
				}
			}
		}

		// 処理終了
		public bool IsFinished()
		{
			if( isAuto )
			{
				// An automatic pick ends only after the transition to the command phase is set and
				// the one-second pause has run out. At that point the transition is
				// TARGET_TO_COMMAND, so it is cleared to NONE.
				if( waitTime > 0.0f || G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.TARGET_TO_COMMAND ) return false;

				if( G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.COMMAND_TO_CUTIN )
				{
					G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
				}

				return true;
			}

			if( waitTime <= 0.0f )
			{
				// 時間切れによる終了
				if( G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.COMMAND_TO_CUTIN )
				{
					G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
				}

				if( G.g_stageTask.m_stage.stage_type == eSTAGETYPE.TRAINING )
				{
					G.g_stageTask.m_BattleTipsController.ResetMessages();
				}

				// 位置を戻しておく
				LaneGroupPosInfo normalLanePosInfo = G.g_stageTask.m_laneGroup.getLaneGroupPosInfo( eLANEINDEX.NORMAL ); 

				G.g_stageTask.m_playerLaneRoot[ G.g_stageTask.m_myLane ].transform.localPosition = normalLanePosInfo.getLanePosInfo( "center" ).pos;
				G.g_stageTask.m_playerLaneRoot[ G.g_stageTask.m_myLane ].transform.eulerAngles = normalLanePosInfo.getLanePosInfo( "center" ).angle;


				// ターゲットラインの表示
				G.g_stageTask.TargetLine.SetActive( G.g_stageTask.m_myLane, true );


				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished" );
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
