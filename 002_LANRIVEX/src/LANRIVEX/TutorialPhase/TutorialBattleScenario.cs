/*
 * Runs one battle scenario as a tutorial step. Awake sets the direction state to
 * BATTLE_SCENARIO_PLAY and starts G.g_stageTask.PlayBattleScenario as a coroutine, and its end
 * callback clears the playing flag that IsFinished reports. Subclasses hook in through OnAwake and
 * OnScenarioEnd.
 */
namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアルシナリオ実行シーケンス
	/// </summary>
	public class TutorialBattleScenario : Phase.PhaseBase, TutorialPhaseBase
	{
		#region プロパティ
		/// <summary>プレイするシナリオID</summary>
		private ushort		PlayScenarioId	= 0;

		/// <summary>シナリオ再生中か</summary>
		private bool		IsScenarioPlaying	= false;
		#endregion


		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="scenarioId">実行するシナリオID</param>
		public TutorialBattleScenario(ushort scenarioId)
		{
			this.PlayScenarioId = scenarioId;
		}
		#endregion


		#region メソッド
		public void OnPushButton()
		{
		}

		public void OnPlayTweenFinished()
		{
		}

		public virtual void Awake()
		{
			// OnAwake runs before the flag and direction state are set, so a subclass sees the
			// scenario as not yet playing.
			this.OnAwake();

			this.IsScenarioPlaying = true;
			G.g_stageTask.m_directionState = Task.eDIRECTIONSTATE.BATTLE_SCENARIO_PLAY;
			G.dataloadManager.StartCoroutine(G.g_stageTask.PlayBattleScenario(PlayScenarioId, this.OnEndDirection));
		}
		
		/// <summary>
		/// Awake実行時に呼び出される処理
		/// </summary>
		protected virtual void OnAwake() {}
		
		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return	!this.IsScenarioPlaying;
		}

		/// <summary>
		/// シナリオ再生終了時
		/// </summary>
		private void OnEndDirection()
		{
			switch(G.g_stageTask.m_directionState)
			{
				// Acts only while the direction state is still BATTLE_SCENARIO_PLAY; in any other
				// state the flag stays true and IsFinished keeps returning false.
				case Task.eDIRECTIONSTATE.BATTLE_SCENARIO_PLAY:

					G.g_stageTask.m_directionState = Task.eDIRECTIONSTATE.NONE;
					this.IsScenarioPlaying	= false;
					this.OnScenarioEnd();

					break;
			}
		}

		/// <summary>
		/// シナリオ終了時
		/// </summary>
		protected virtual void OnScenarioEnd() {}
		#endregion
	}
}
