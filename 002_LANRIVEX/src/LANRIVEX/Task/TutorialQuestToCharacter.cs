/*
 * Phase of type TUTORIAL_QUEST_TO_CHARACTER; Initialize adds one Tutorial_4_01 step, which runs
 * the message sequence and finally marks QUEST_TO_CHARACTER visited.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル(クエストから育成へ)コード。
	/// </summary>
    public class TutorialQuestToCharacter : Phase
    {
		public TutorialQuestToCharacter() : base( ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER ) {}

        public override void Initialize()
        {
            // チュートリアル　モブ処理
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_4_01());
        }
    }
}
