/*
 * Plays the boss's tier skill for the coming turn and swaps enemies: it calls Escape on units in
 * EscapeMonster, then summons, places and births queued and returning units. Awake starts the tier
 * skill and an EraseAndSummon coroutine on G.dataloadManager. That coroutine chains the escape,
 * summon and birth steps, each polling every fixed update, and sets isSummonEnd at the end.
 * IsFinished waits for both the 2-second delay and that flag, then restores the default camera
 * unless m_IsTierChange is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	public class RaidTierSkill : PhaseBase
	{
		private float waitTime = 0.0f;		// tier change 中は、通常カメラをしておくため。
		private bool isSummonEnd;		// 召喚エフェクト中に、ティアスキルが終わることを防ぐ
		private bool isSkipped;		// Set in Awake when there is neither a tier skill nor a monster to summon
		
		public RaidTierSkill()
		{
		}
		
		// 処理開始
		public void Awake()
		{
			// With neither a tier skill nor monsters to summon, the phase does nothing; IsFinished
			// checks the condition recorded here and ends at once.
			this.isSkipped = (G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid == 0 && G.g_stageTask.m_SummonMonster.Count <= 0);
			if( this.isSkipped )
			{
				return;
			}
		
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TIERSKILL;
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Awake" );
			
			G.g_stageTask.CameraChange( eCAMERAINDEX.CHANGE );
			G.g_stageTask.m_enemies.SetActiveHp( false );

			// ボスのタイアスキル
			if( G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo.m_skillid != 0 )
			{
				G.g_stageTask.m_units[ G.g_stageTask.m_mainTarget ].UseTierSkill( G.g_stageTask.m_NextTurnInfo.tierCommands.m_tierSkillInfo );
			}

			// IsFinished requires isSummonEnd, so the phase lasts at least as long as the whole
			// escape-and-summon chain.
			G.dataloadManager.StartCoroutine( this.EraseAndSummon( () => { this.isSummonEnd = true; } ) );
			
			// tier change 中は、通常カメラ Change対応
			this.waitTime = 2.0f;
		}

		public void LateUpdate()
		{
			if( waitTime > 0.0f )
				waitTime -= Time.deltaTime;
		}
		
		// 処理終了
		public bool IsFinished()
		{
			if( this.isSkipped )
			{
				return true;
			}
			if( this.waitTime > 0.0f )
			{
				return false;
			}
			if( isSummonEnd == false )
			{
				return false;
			}
			if( G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange == false )
			{
				G.g_stageTask.CameraChange( eCAMERAINDEX.DEFAULT );
			}
			
			G.g_stageTask.SendDebugString( G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":" + "Finished" );
			return true;
		}

		private System.Collections.IEnumerator EraseAndSummon( System.Action onComplete )
		{
			// Each step is awaited through yield return StartCoroutine, so the escape finishes
			// before any summon starts.
			if( G.g_stageTask.EscapeMonster.Count > 0 )
			{
				// 連続だと、処理タイミングによっては、マテリアル参照切れが起こるので
				// フレームずらし。
				yield return G.dataloadManager.StartCoroutine( this.EscapeMonster() );
			}

			// References are copied here because SummonMonster clears the queue it is given. This
			// list keeps the units for the birth step.
			var waitingModels = new List<LANRIVEX.Units.UnitModel>();
			if( G.g_stageTask.m_SummonMonster.Count > 0 )
			{
				// 敵出現のアドレス読み込みの待機列に追加
				foreach( var enemy in G.g_stageTask.m_SummonMonster )
				{
					waitingModels.Add( enemy );
				}
				yield return G.dataloadManager.StartCoroutine( this.SummonMonster( G.g_stageTask.m_SummonMonster ) );
			}
			if( G.g_stageTask.ExistSummonMonster.Count > 0 )
			{
				foreach( var enemy in G.g_stageTask.ExistSummonMonster )
				{
					// 既存の敵（逃げたので出現）
					G.g_stageTask.AddEnemyList( enemy );
					
					// 敵出現のアドレス読み込みの待機列に追加
					waitingModels.Add( enemy );
				}
				yield return G.dataloadManager.StartCoroutine( this.SummonMonster( G.g_stageTask.ExistSummonMonster ) );
			}

			// 出現アドレスリード待ち
			if( waitingModels.Count > 0 )
			{
				yield return G.dataloadManager.StartCoroutine( this.WaitingMonsters( waitingModels ) );
			}

			onComplete();
		}

		private System.Collections.IEnumerator EscapeMonster()
		{
			foreach( var zako in G.g_stageTask.EscapeMonster )
			{
				zako.Escape();
			}

			// Polls once per fixed update until every escaping unit reports EXPIRE, then empties
			// the list.
			while( true )
			{
				bool isAllExpire = true;
				foreach( var zako in G.g_stageTask.EscapeMonster )
				{
					if( zako.State != eUNITSTATE.EXPIRE )
					{
						isAllExpire = false;
						break;
					}
				}

				if( isAllExpire )
				{
					break;
				}
				else
				{
					yield return new WaitForFixedUpdate();
				}
			}
			G.g_stageTask.EscapeMonster.Clear();
		}
		
		private System.Collections.IEnumerator SummonMonster( Queue<UnitModel> monsters )
		{
			foreach( var zako in monsters )
			{
				// Units already in ERASE or WAITING are left as they are. Any other unit that has
				// a UnitObject is moved straight to WAITING.
				if( zako.State == eUNITSTATE.ERASE )
				{
					continue;
				}
				else if( zako.State == eUNITSTATE.WAITING )
				{
					continue;
				}
				
				if( zako.UnitObject != null )
				{
					// 敵出現終了状態にする
					zako.State = eUNITSTATE.WAITING;
				}
			}

			// The wait ends only when each unit is WAITING. A unit left in ERASE or without a
			// UnitObject holds the loop until its State changes.
			while( true )
			{
				bool isAllWaiting = true;
				foreach( var zako in monsters )
				{
					if( zako.State != eUNITSTATE.WAITING )
					{
						isAllWaiting = false;
						break;
					}
				}
				
				if( isAllWaiting )
				{
					break;
				}
				else
				{
					yield return new WaitForFixedUpdate();
				}
			}
			
			foreach( var zako in monsters )
			{
				// 敵の体力メーター用
				G.g_stageTask.m_enemies.AddSummonZako( zako );
			}
			// The queue is cleared after the units are registered with the HP meter, which is why
			// EraseAndSummon copies it first.
			monsters.Clear();
		}
		
		private System.Collections.IEnumerator WaitingMonsters( List<LANRIVEX.Units.UnitModel> monsters )
		{
			foreach( var zako in monsters )
			{
				G.g_stageTask.SetLesserIntervalPos( zako );
				
				// Each unit is positioned by SetLesserIntervalPos, given zero rotation, born, and
				// added to m_enemyGroupList. The coroutine returns once all of them report IDLE.
				zako.UnitObject.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0) );
				
				zako.Birth();
				
				
				// ザコ一覧にいる		
				G.g_stageTask.m_enemyGroupList.Add( zako );
			}
			
			while( true )
			{
				bool isAllIdle = true;
				foreach( var zako in monsters )
				{
					if( zako.State != eUNITSTATE.IDLE )
					{
						isAllIdle = false;
						break;
					}
				}
				
				if( isAllIdle ) break;
				else yield return new WaitForFixedUpdate();
			}
		}
	}
}
