/*
 * Sets the TURNEND phase and replaces m_DamageInfo with the result of the offline controller's
 * ExecTurnEnd, which later phases read; it finishes at once.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターン終了。入力されたコマンドで、このターンの結果をこの端末で計算する
	/// </summary>
	public class TurnEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND;
			G.g_stageTask.m_DamageInfo = G.g_stageTask.m_offlineBattleController.ExecTurnEnd();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return true;
		}
	}
}
