/*
 * Fills in the only possible target automatically: it sets the phase, selects and decides
 * m_mainTarget, points the own lane's target line at that unit's body node, then holds for one
 * second.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアルの対象選択。狙えるのはボスだけなので自動で決め、1秒見せる
	/// </summary>
	public class Tutorial_BossTargetSelect : PhaseBase
	{
		private float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;

			G.g_stageTask.OnChangeTarget(G.g_stageTask.m_mainTarget);
			G.g_stageTask.OnDecidedTarget();

			G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
			                                 G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].GetNodeTransform(eMODELNODES.BODY).gameObject);
			G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);

			waitTime = 1.0f;
		}

		public void LateUpdate()
		{
			// Frame time is subtracted on each LateUpdate; at 60 fps, about 60 frames take the 1.0
			// down to zero.
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			return waitTime <= 0.0f;
		}
	}
}
