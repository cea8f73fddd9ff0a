/*
 * Builds the boss-battle tutorial as one ordered list of sub-phases in m_phase: a mob section,
 * then three raid rounds. Each round has RaidInitialize, Tutorial_BossTargetSelect,
 * Tutorial_TurnEnd and RaidAttack around scripted tutorial steps. Six scenario steps take their
 * IDs from TutorialBossTask.BattleScenarioIds through one running index. Rounds two and three also
 * use UpdateNextTurnInfo and Tutorial_BossTurnStart, and only the first round includes
 * RaidEnemyAttack.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// チュートリアル(ボス討伐)タスク。
	/// </summary>
    public class TutorialBoss : Phase
    {
        public TutorialBoss() : base(ePHASETYPE.TUTORIAL_BOSS) { }

        public override void Initialize()
        {
            // Running index into TutorialBossTask.BattleScenarioIds, taken by post-increment, so
            // the six scenario steps get entries 0 to 5 in the order written (3_01_0→0, 3_01_1→1,
            // 3_05_1→2, 3_09_1→3, 3_11_1→4, 3_11_3→5); the array needs at least six entries or
            // indexing throws, and reordering these Add calls changes which ID each step receives.
            int	battleScenarioIndex	=	0;

			// チュートリアル　モブ処理
			this.m_phase.Add( new LANRIVEX.TutorialPhase.Tutorial_3_01_0(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]) );
			this.m_phase.Add( new LANRIVEX.TutorialPhase.Tutorial_3_01_1(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]) );
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_01_2());
            // First round: setup, target selection, turn end, cut-ins and the player's attack,
            // then the enemy's attack, which only this round includes.
            this.m_phase.Add(new LANRIVEX.Phase.RaidInitialize());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_01_3());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_BossTargetSelect());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_03_1());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_03_2());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_TurnEnd());
            // RaidCutin is followed by Tutorial_EndCutin here and in the second round, while the
            // third round goes from Tutorial_3_10_2 straight to RaidAttack.
            this.m_phase.Add(new LANRIVEX.Phase.RaidCutin());
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_EndCutin());
            this.m_phase.Add(new LANRIVEX.Phase.RaidAttack());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_04_1());
            this.m_phase.Add(new LANRIVEX.Phase.RaidEnemyAttack());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_04_2());

            // チュートリアル　ボス討伐戦：(3-05〜3-06：イベントシナリオ)・(3-06〜3-07：イベントシナリオ)
			this.m_phase.Add( new LANRIVEX.TutorialPhase.Tutorial_3_05_1(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]) );
			this.m_phase.Add( new LANRIVEX.Phase.Tutorial_3_05_2() );
            // Second round: UpdateNextTurnInfo runs before RaidInitialize, and
            // Tutorial_BossTurnStart sits between setup and target selection, which the first
            // round lacks.
            this.m_phase.Add(new LANRIVEX.Phase.UpdateNextTurnInfo());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_06());
            this.m_phase.Add(new LANRIVEX.Phase.RaidInitialize());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_BossTurnStart());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_BossTargetSelect());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_07());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_TurnEnd());
            this.m_phase.Add(new LANRIVEX.Phase.RaidCutin());
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_EndCutin());
            this.m_phase.Add(new LANRIVEX.Phase.RaidAttack());
            this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_08_1());
            this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_08_2());

			// チュートリアル　ボス討伐戦：(3-09〜3-11)突入演出
			this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_09_1(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]));
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_09_2());
			// Third round repeats the second round's opening but follows the attack with
			// RaidPrivavanCombo and the last two scenario steps.
			this.m_phase.Add(new LANRIVEX.Phase.UpdateNextTurnInfo());
			this.m_phase.Add(new LANRIVEX.Phase.RaidInitialize());
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_BossTurnStart());
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_BossTargetSelect());
			this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_10_1());
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_TurnEnd());
			this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_10_2());
			this.m_phase.Add(new LANRIVEX.Phase.RaidAttack());
			this.m_phase.Add(new LANRIVEX.Phase.RaidPrivavanCombo());						// ちゅーとりある用のどぅるとりりんくコ〜んぼ〜
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_10_3());
			this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_11_1(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]));
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_11_2());
			this.m_phase.Add(new LANRIVEX.TutorialPhase.Tutorial_3_11_3(TutorialBossTask.BattleScenarioIds[battleScenarioIndex++]));
			this.m_phase.Add(new LANRIVEX.Phase.Tutorial_3_11_4());
        }
    }
}
