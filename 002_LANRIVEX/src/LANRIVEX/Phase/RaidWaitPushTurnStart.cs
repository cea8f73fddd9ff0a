/*
 * Waits for the turn-start push while the boss wait UI is shown, and hides it when the phase
 * finishes. On turns after the first, Awake first refills the own player's cost by the turn's
 * skill cost and shows the new cost in the footer. On the first turn in the basic training master
 * stage, it calls SkipModalClose.
 */
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{
    public class RaidWaitPushTurnStart : PhaseBase
    {
        public void Awake()
        {
            G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.TURNSTART_WAIT;
            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
            G.g_stageTask.ActiveBossWaitUI(true);

            if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
            {
                G.g_stageTask.m_players[G.g_stageTask.m_myLane].SupplementationCost(G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost);
                // 自動で表示が回復するので、UIも合わせておく.
                G.g_stageTask.BattleFooter.UpdateCost(G.g_stageTask.m_players[G.g_stageTask.m_myLane].NowCost);
            }
            else
            {
                // リスナーのiOS 11.3端末で、マルチ演習に入ると長い間処理が止ます、再度出撃すると、バナーが表示されないとの対応。
                if (G.g_stageTask.m_stageid == Constants.BASIC_TRAINING_MASTER_STAGE_ID)
                {
                    G.g_stageTask.SkipModalClose();
                }
            }
        }

        public void LateUpdate()
        {
           
        }


        public bool IsFinished()
        {
            // The first turn also finishes on the first-turn-start push; without it, the first
            // turn still finishes on the ordinary turn-start push below.
            if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
            {
                G.g_stageTask.ActiveBossWaitUI(false);

                G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
                return true;
            }

            if (!G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive)
            {
                return false;
            }

            G.g_stageTask.ActiveBossWaitUI(false);

            G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
            return true;
            
        }


    }
}
