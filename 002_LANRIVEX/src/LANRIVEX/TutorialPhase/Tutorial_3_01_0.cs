/*
 * Adds no behavior of its own and passes the scenario ID to TutorialBattleScenario.
 */
namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル(3_01_0)のイベントシナリオ
	/// </summary>
	public class Tutorial_3_01_0 : TutorialBattleScenario
	{
		public Tutorial_3_01_0(ushort scenarioId) : base(scenarioId) { }
	}
}
