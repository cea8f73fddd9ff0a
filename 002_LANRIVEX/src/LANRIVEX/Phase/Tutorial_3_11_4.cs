/*
 * Requests the battle result from the stage task, cast to TutorialBossTask, and never reports
 * itself finished.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_11_4)。勝利を送ってキャラクター作成へ進む。次の画面に移るまで終わらない
	/// </summary>
	public class Tutorial_3_11_4 : PhaseBase
	{
		public void Awake()
		{
			((TutorialBossTask)G.g_stageTask).RequestBattleResult();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return false;
		}
	}
}
