/*
 * Marks the turn-end phase, waits until no unit is acting, then calls FinishTurnEnd from
 * IsFinished.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// ターンの終わり。全員の行動が終わるのを待ってから、ターンの終了を伝える
	/// </summary>
	public class FinishTurn : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FINISHTURNEND;
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			if (G.g_stageTask.IsAction())
			{
				return false;
			}

			// Called in the same check that returns true.
			G.g_stageTask.FinishTurnEnd();
			return true;
		}
	}
}
