/*
 * Runs the start of a battle turn: Awake chooses auto mode, grants the local lane a random skill,
 * plays a sound, computes the turns left and sets up either first-turn or later-turn presentation.
 * LateUpdate counts waitTime down each frame. IsFinished succeeds only once waitTime is at or
 * below zero and EndDirection is set, then opens the shuffle UI and may close the limit-turn
 * header. On later turns in non-auto play, EndDirection is raised only by the
 * AfterSecondTurnDirection coroutine, so the phase waits for both the timer and that coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase{
    public class TurnStart : PhaseBase {
        /// <summary>
        /// Seconds left before IsFinished may succeed; it is counted down in LateUpdate and can go
        /// negative.
        /// </summary>
        float waitTime;
        bool isAuto;
        /// <summary>
        /// Turns remaining as announced to the player, clamped at zero; read by IsFinished and the
        /// limit-turn effect.
        /// </summary>
        Byte leftturn;
        /// <summary>
        /// False only while a non-auto later turn waits for AfterSecondTurnDirection to finish.
        /// </summary>
        Boolean EndDirection;

        public TurnStart()
        {
        }

        public void Awake()
        {
            // Tutorial stages ignore the stage task's auto flag, so they always take the non-auto
            // paths below.
            if(G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL){
                this.isAuto = G.g_stageTask.m_isAuto;
            }else{
                //チュートリアルの場合はオートオフ
                this.isAuto = false;
            }
            
            G.g_stageTask.m_players[G.g_stageTask.m_myLane].addRandSkill();

            G.audioManager.PlaySE((ushort)2000, eSOUNDPRIORITY.BATTLE_SE );

            //制限ターン数計算
            leftturn = (Byte)System.Math.Max( 0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn - 1) );     //お知らせしているターン数 = ターン番号-1

            // With LimitTurn 10 and current turn 8, leftturn above is 10 - (8 - 1) = 3; Max keeps
            // it at 0 once the limit is passed.
            if (!G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn)
            {
                //２回目以降のターン用の演出
                G.dataloadManager.StartCoroutine(this.AfterSecondTurnDirection());
                
                if(! this.isAuto){
                    //最初のターンの表示が残っているので、それを読ませるために２秒待つ
                    this.waitTime = 2.0f;
                    // Stays false until the coroutine ends, so the 2-second wait alone cannot
                    // finish the phase.
                    EndDirection = false;
                }else{
                    //オートの場合はコマンド表示の演出が無いので、待たずに動かす
                    this.waitTime = 0f;
                    // Auto mode lets the phase finish while the coroutine is still running on
                    // dataloadManager.
                    EndDirection = true;
                }
            }
            else
            {
                //１ターン目
                G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
                G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);

                // Starts the DOWN tween only when the commands are not already in that state.
                if( G.g_stageTask.CommandInput.NowTweenState != CommandInputController.eSKILLCOMMAND_TWEEN.DOWN)
                {
                    G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN, null);
                }

                foreach (PlayerController player in G.g_stageTask.m_players.Values)
                {
                    player.clearCommands();
                }
                G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
                G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);

                this.waitTime = 0f;
                EndDirection = true;
            }
        }

        public void LateUpdate()
        {
            this.waitTime -= Time.deltaTime;
        }

        public bool IsFinished()
        {
            if (this.waitTime <= 0 && EndDirection)
            {
                // Reads the stage task's auto flag directly rather than the isAuto field and
                // excludes tutorials separately.
                if (!G.g_stageTask.m_isAuto && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL)
                {
                    
                    G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN, null);
                }
                
                // Three or fewer turns left, such as the 3 in the example above, closes the
                // header's limit-turn display.
                if (leftturn <= 3)
                {
                    G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE, null);
                }

				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
                return true;
            }
            return false;
        }
                
        /// <summary>
        /// ２ターン目以降の演出
        /// </summary>
        IEnumerator AfterSecondTurnDirection()
        {

            //10分以下がなくなる、7分以下がなくなる、3分以下がなくなる
            //オート時には表示させないように変更
            if (!isAuto)
            {
                G.g_stageTask.PlayLimitTurnEffect(leftturn);
            }

            G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

            if (isAuto)
            {
                // yield return on the started coroutine suspends here until the deal rendition
                // finishes, so the steps below run only after it.
                yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRenditionForAuto());
            }
            else
            {
                yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());
            }

            G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

            //StartをAutoCloseする際にSkillDetailをOpenする
            G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);

            foreach (PlayerController player in G.g_stageTask.m_players.Values)
            {
                player.clearCommands();
            }
            G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
            G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);

            // IsFinished can now succeed as soon as waitTime has also run out.
            EndDirection = true;
        }

    }
}
