/*
 * Runs PlayersComeRunning as a coroutine on the data-load manager and reports finished only after
 * it completes; Awake resets isEnd, so a rerun waits again.
 */
using System.Collections;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_09_2)。左右のレーンの味方が駆けつける演出
	/// </summary>
	public class Tutorial_3_09_2 : PhaseBase
	{
		private bool isEnd;

		public void Awake()
		{
			isEnd = false;
			G.dataloadManager.StartCoroutine(Direction());
		}

		private IEnumerator Direction()
		{
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.PlayersComeRunning(null));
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
