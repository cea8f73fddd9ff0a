/*
 * Waits until the stage reports no unit acting, then clears any dropped faint ball for the boss
 * and restores the default camera before finishing.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_08_1)。攻撃の演出が終わるのを待ち、落ちた気絶玉を片付ける
	/// </summary>
	public class Tutorial_3_08_1 : PhaseBase
	{
		public void Awake()
		{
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

			if (G.g_stageTask.m_faintBallController.IsDropedBall())
			{
				G.g_stageTask.m_faintBallController.ClearanceBallForBoss();
			}
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
			return true;
		}
	}
}
