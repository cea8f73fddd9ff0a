/*
 * Plays the boss defeat sequence in one coroutine: stops the music, plays a jingle sound, hides
 * the header menu, then runs the die cleanup and the boss die effects in turn. isEnd turns true
 * only after the direction state is reset, which is when IsFinished lets the phase end.
 */
using System.Collections;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_10_3)。ボスの撃破演出
	/// </summary>
	public class Tutorial_3_10_3 : PhaseBase
	{
		private bool isEnd;

		public void Awake()
		{
			isEnd = false;
			G.dataloadManager.StartCoroutine(Direction());
		}

		private IEnumerator Direction()
		{
			G.audioManager.StopBGM();
			G.audioManager.PlaySE(3005, eSOUNDPRIORITY.JINGLE_SE);
			G.g_stageTask.BattleHeader.SetMenuActive(false);
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.DieDirectionCleanup(null));
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.BossDieDirection(null));
			// 演出中は戦闘の更新 (フェーズの進行) が止まるので、演出の状態を戻す
			G.g_stageTask.m_directionState = eDIRECTIONSTATE.NONE;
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
