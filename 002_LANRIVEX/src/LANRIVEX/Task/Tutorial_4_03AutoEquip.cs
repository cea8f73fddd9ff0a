/*
 * Runs the auto-set tutorial as a state chain that starts at the go-home state; LateUpdate swaps
 * in each successor once the current state ends, and a null successor means finished.
 */
using LANRIVEX.Phase;

namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル(４－０３)オートセット。状態を順に進め、最後の状態が終わったら終了
	/// </summary>
	public class Tutorial_4_03AutoEquip : PhaseBase
	{
		private UIManager uiManager;
		private IPhaseBaseState state;

		public void Awake()
		{
			uiManager = new UIManager();
			state = new Tutorial4_03GoHomeState(uiManager);
		}

		public void LateUpdate()
		{
			if (state == null || !state.IsEnd())
			{
				return;
			}

			state = state.GetNextState();
		}

		public bool IsFinished()
		{
			return state == null;
		}
	}
}
