/*
 * Only restores the default camera and finishes on the first check.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// チュートリアル(3_05_2)。シナリオの後、カメラを戦闘に戻す
	/// </summary>
	public class Tutorial_3_05_2 : PhaseBase
	{
		public void Awake()
		{
			G.g_stageTask.CameraChange(eCAMERAINDEX.DEFAULT);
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
