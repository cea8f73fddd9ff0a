//-----------------------------------
// バトルでのフェーズ管理を行うクラスPhaseController
//-----------------------------------

using UnityEngine;

using LANRIVEX.Phase;

namespace LANRIVEX.Task
{
	public class PhaseController
	{
		/// <summary>
		/// Null when the battle type has no sequence; every method except Start then does nothing.
		/// </summary>
		Phase	m_phase;

		public PhaseController( ePHASETYPE battleType )
		{
			switch(battleType)
			{
			case ePHASETYPE.BOSS:
				m_phase = new BossBattle();		//うさぴょんバトルモード Phase生成
				break;
			case ePHASETYPE.ZAKO:
				m_phase = new ZakoBattle();		//うさぴょんバトルモード Phase生成
				break;
			case ePHASETYPE.TUTORIAL_BOSS: // チュートリアルボス
				m_phase = new TutorialBoss();
				break;
			case ePHASETYPE.ARENA:
				m_phase = new ArenaBattle();
				break;
			case ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER:
				m_phase = new TutorialQuestToCharacter();
				break;
			case ePHASETYPE.TUTORIAL_AUTOEQUIP:
				m_phase = new TutorialAutoEquip();
				break;
			case ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING:
				m_phase = new TutorialQuestToTraining();
				break;
			default:
				// Initialize is skipped for unknown types, so m_phase stays null.
				m_phase = null;
				return;
			}

			m_phase.Initialize();	//フェーズリストの初期化
		}

		/// <summary>
		/// 最初のフェーズを実行する
		/// </summary>
		public void Start()
		{
			// Unlike the other methods, this has no null check, so an unknown battle type throws
			// here.
			m_phase.Start();	//最初のフェーズを実行

			return;
		}

		/// <summary>
		/// 現在のフェーズの更新関数
		/// </summary>
		public void LateUpdate()
		{
			if( m_phase == null ) { return; }

			m_phase.LateUpdate();

			return;
		}

		/// <summary>
		/// 現在のフェーズが終了していいるか
		/// </summary>
		/// <returns><c>true</c>, if finished was ised, <c>false</c> otherwise.</returns>
		public bool IsFinished()
		{
			// With no sequence this returns false, so a caller waiting for a phase to finish waits
			// forever.
			if( m_phase == null ) { return false; }
			return m_phase.IsFinished();
		}

		/// <summary>
		/// 現在のフェーズが終了していいるか
		/// </summary>
		/// <returns><c>true</c>, if finished was ised, <c>false</c> otherwise.</returns>
		public bool IsFinished(System.Type type)
		{
			if( m_phase == null ) { return false; }
			return m_phase.IsFinished(type);
		}

		/// <summary>
		/// 次のフェーズを実行する
		/// </summary>
		public void Next()
		{
			if( m_phase == null ) { return; }
			m_phase.Next();
		}

		/// <summary>
		/// フェーズをスキップして初期フェーズを実行する
		/// </summary>
		public void Skip()
		{
			if( m_phase == null ) { return; }
			m_phase.Skip();
		}

		/// <summary>
		/// フェーズをスキップして指定フェーズを実行する
		/// </summary>
		public void Skip(System.Type type)
		{
			if( m_phase == null ) { return; }
			m_phase.Skip(type);
		}

		/// <summary>
		/// 現在実行中のフェーズが引数の型名と一致するかどうかを返す
		/// </summary>
		/// <param name="type">型名</param>
		/// <returns>一致したらtrue、しなかったらfalse</returns>
		public bool IsNowPhase(System.Type type)
		{
			if( m_phase == null ) { return false; }
			return m_phase.IsNowPhase(type);
		}
	}
}
