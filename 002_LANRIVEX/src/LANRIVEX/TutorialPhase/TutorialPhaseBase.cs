/*
 * Two entry points for tutorial phases: button presses and finished tween playback.
 */
namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアルフェーズの入力と演出終了の受け口
	/// </summary>
	public interface TutorialPhaseBase
	{
		void OnPushButton();
		void OnPlayTweenFinished();
	}
}
