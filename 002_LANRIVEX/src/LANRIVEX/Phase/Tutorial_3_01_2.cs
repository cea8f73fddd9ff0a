/*
 * Runs the boss spawn effect, then UpdateNextTurnReady, then the skill deal effect as one
 * coroutine on the data-load manager, and afterwards resets the direction state and camera. isEnd
 * is set only after the last step, so IsFinished stays false until the whole sequence is done.
 */
using System.Collections;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_01_2)。ボスの登場演出と、最初のスキル配布
	/// </summary>
	public class Tutorial_3_01_2 : PhaseBase
	{
		private bool isEnd;

		public void Awake()
		{
			isEnd = false;
			G.dataloadManager.StartCoroutine(Direction());
		}

		private IEnumerator Direction()
		{
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.BossSpawnDirection(null));
			G.g_stageTask.UpdateNextTurnReady();
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.SkillDealRendition(null));
			G.g_stageTask.m_directionState = eDIRECTIONSTATE.NONE;
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			isEnd = true;
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return isEnd;
		}
	}
}
