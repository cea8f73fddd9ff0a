/*
 * Plays the tutorial win presentation in a coroutine hosted on G.dataloadManager, and IsFinished
 * turns true only after WinDirection completes and the stage's direction state is set back to
 * NONE.
 */
using System.Collections;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_11_2)。勝利演出
	/// </summary>
	public class Tutorial_3_11_2 : PhaseBase
	{
		private bool isEnd;

		public void Awake()
		{
			isEnd = false;
			G.dataloadManager.StartCoroutine(Direction());
		}

		private IEnumerator Direction()
		{
			G.audioManager.PlayBGM(5, 1.0f);
			// WinPause runs alongside without being awaited; only the end of WinDirection moves on
			// to the reset.
			G.dataloadManager.StartCoroutine(G.g_stageTask.WinPause(null));
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.WinDirection(null));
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
