/*
 * Shows a full-screen tap panel through its own UIManager and ends on the first tap. Awake
 * connects the panel's TutorialTapAllComponent to OnPushButton. OnPushButton clears the panels and
 * sets isEnd, which IsFinished reports.
 */
namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル(3_06)。画面のタップを待って次に進む
	/// </summary>
	public class Tutorial_3_06 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		private UIManager uiManager;
		private bool isEnd;

		public void OnPushButton()
		{
			// Only the first tap counts; the panels are gone after it.
			if (isEnd)
			{
				return;
			}
			uiManager.cleanUp();
			isEnd = true;
		}

		public void OnPlayTweenFinished()
		{
		}

		public void Awake()
		{
			isEnd = false;
			uiManager = new UIManager();
			ushort uialltap = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
			TutorialTapAllComponent tapAll = uiManager.getGameObject(uialltap).AddComponent<TutorialTapAllComponent>();
			tapAll.SetAction(OnPushButton);
		}

		public void LateUpdate() { }

		public bool IsFinished() { return isEnd; }
	}
}
