/*
 * Picks the target for a minor-enemy battle without input: a TargetSelector chooses among the
 * LocalNpcID of each enemy in m_enemyGroupList. The choice is applied and decided, and the local
 * lane's target line is pointed at the body node of the unit the player controller targets after
 * those calls. The phase then lasts m_zakoTargetSelectTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// 雑魚戦の対象選択。対象は自動で選び、m_zakoTargetSelectTimeの間見せる
	/// </summary>
	public class TargetSelect : PhaseBase
	{
		private float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TARGET_SELECT;

			var ts = new TargetSelector();
			// 雑魚戦の対象はボタンでなく、並んだ雑魚から選ぶ
			byte target = ts.Select(new List<byte>(), G.g_stageTask.m_enemyGroupList.ConvertAll(e => e.LocalNpcID));
			G.g_stageTask.OnChangeTarget(target);
			G.g_stageTask.OnDecidedTarget();

			G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane, TargetLineComponent.eObject.END,
			                                 G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
			G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane, true);

			waitTime = G.g_stageTask.m_zakoTargetSelectTime;
		}

		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			// A select time of 0 or less ends the phase on the first check.
			return waitTime <= 0.0f;
		}
	}
}
