/*
 * Moves the boss to the lane set for this turn. When the main target's Lane already equals
 * m_CurrentBossLane, waitTime stays 0 and IsFinished ends the phase on its first call. Otherwise
 * Awake rotates the enemy HP object toward that lane's idle angles and starts a walk or turn
 * motion, both over 2 seconds. LateUpdate counts the timer down, and IsFinished then stops the
 * tween and returns the boss to Fighting.
 */
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	public class RaidTargetChange : PhaseBase
	{
		private float waitTime = 0.0f;

		public RaidTargetChange()
		{
		}
		
		// 処理開始
		public void Awake()
		{
			// ボスが動かない場合は、処理を終了する。
			if( G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Lane == G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane )
			{
				waitTime = 0.0f;
			}
			// ボスが動く場合は、以下の処理を行います。
			else
			{
				G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_CHANGE;
				G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );
				
				G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
				
				
				
				// The tween and the Walk motion both take this value as their duration, so the
				// phase length matches the move.
				waitTime = 2.0f;
				
				// レーン移動時のパーツ回転
				iTween.RotateTo( G.g_stageTask.m_objs[ eGOBJID.ENEMYS_HP ], 
					iTween.Hash( 
					"rotation"	, G.g_stageTask.getEnemyIdleAngles( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane ),
					"time"		, waitTime,
					"easetype"	, iTween.EaseType.linear
					)
					);
				
				
				// ボスのレーン移動
				eLANETYPE sourceLane = G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Lane;
				// The motion depends on the pair of lanes. From CENTER, LEFT uses TURNR and RIGHT
				// uses TURNL. From LEFT, CENTER uses TURNL and RIGHT uses TURNR. From RIGHT, LEFT
				// uses TURNL and CENTER uses TURNR. A source lane outside these three starts no
				// motion.
				switch( sourceLane )
				{
				
					// 要求 : 中央、右
				case eLANETYPE.CENTER :
				
					switch( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane )
					{
					// 中央は、右方向が左方向
					case eLANETYPE.LEFT :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNR, waitTime );
						break;
						
					// 中央は、左方向が右方向
					case eLANETYPE.RIGHT :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNL, waitTime );
						break;
					// Any destination not listed for this source lane falls back to a plain WALK.
					default :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.WALK, waitTime );
						break;
					}
					break;
				
					// 要求 : 中央
				case eLANETYPE.LEFT :
				
					switch( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane )
					{
					// 左は、左方向が右方向
					case eLANETYPE.CENTER :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNL, waitTime );
						break;
						
					// 左は右左方向が左方向
					case eLANETYPE.RIGHT :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNR, waitTime );
						break;
						
					default :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.WALK, waitTime );
						break;
					}
					break;
				
					// 要求 : 左、中央
				case eLANETYPE.RIGHT :
				
					switch( G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane )
					{
					// 右は、右方向が左方向
					case eLANETYPE.LEFT :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNL, waitTime );
						break;
					// 右は、左方向が右方向
					case eLANETYPE.CENTER :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.TURNR, waitTime );
						break;
					default :
						G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Walk( eUNITMOTION.WALK, waitTime );
						break;
					}
					break;
				}
			}
		}

		public void LateUpdate()
		{
			if( waitTime <= 0.0f ) return;
			waitTime -= Time.deltaTime;
		}

		// 処理終了
		public bool IsFinished()
		{
			if( waitTime <= 0.0f )
			{
				// Called on every finish, including the same-lane case where no tween was started.
				iTween.Stop( G.g_stageTask.m_objs[ eGOBJID.ENEMYS_HP ] );
				G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].Fighting();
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
