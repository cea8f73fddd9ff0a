/*
 * Phase of type TUTORIAL_QUEST_TO_TRAINING; Initialize adds one Tutorial_4_05 step, which runs the
 * message sequence and finally marks QUEST_TO_TRAINING visited.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル(クエストから特訓)タスク。
	/// </summary>
    public class TutorialQuestToTraining : Phase
    {
		public TutorialQuestToTraining() : base( ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING ) {}

        public override void Initialize()
        {
            // チュートリアル　モブ処理
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_4_05());
        }
    }
}
