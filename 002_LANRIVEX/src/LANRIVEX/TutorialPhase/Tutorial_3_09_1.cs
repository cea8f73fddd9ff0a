/*
 * Adds no behavior of its own and passes the scenario ID to TutorialBattleScenario.
 */
namespace LANRIVEX.TutorialPhase
{
	/// <summary>
	/// チュートリアル(3_09_1)のイベントシナリオ
	/// </summary>
	public class Tutorial_3_09_1 : TutorialBattleScenario
	{
		public Tutorial_3_09_1(ushort scenarioId) : base(scenarioId) { }
	}
}
