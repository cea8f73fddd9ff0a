/*
 * Shows the HP and buff gauges again for every character key of the own player, closes the cutin
 * and finishes at once.
 */
using UniLinq;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアルのカットインを閉じ、ゲージを戻す
	/// </summary>
	public class Tutorial_EndCutin : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);
			G.g_stageTask.EndCutin();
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
