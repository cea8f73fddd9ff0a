using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 次ターン情報更新フェーズ.
	/// </summary>
	public class ArenaUpdateNextTurnInfo : PhaseBase
	{
		#region Methods

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//ゲームが終わっていたらスキップ
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				// Once the game end has been received, the phase state is not updated and
				// next-turn info is not recalculated.
				return;
			}
			//フェイズ情報を格納
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.NEXTTURNINFO_UPDATE;
			//フェーズの開始を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//シャッフルターン、リロードターンを更新
			G.g_stageTask.UpdateNextTurnInfo();
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{

		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			//ゲームが終わっていればそのまま終了
			if (G.g_stageTask.m_IsPushGameEndReceive)
			{
				// Ends without the debug message because Awake sent no start message in this case.
				return true;
			}
			//フェーズの終了を表示
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
		#endregion
	}
}
