using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアルのターン終了。入力されたコマンドで、このターンの結果をこの端末で計算する
	/// </summary>
	public class Tutorial_TurnEnd : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNEND;

			// A command still only reserved is decided here, so it is not lost.
			if (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
			{
				G.g_stageTask.OnPushCommandDecided();
			}

			G.g_stageTask.m_DamageInfo = G.g_stageTask.m_offlineBattleController.ExecTurnEnd();
			G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.COMMAND_TO_CUTIN;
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
