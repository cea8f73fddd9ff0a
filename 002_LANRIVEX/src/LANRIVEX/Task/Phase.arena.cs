/*
 * Defines the arena battle's turn as an ordered list of steps. Initialize appends them in run
 * order, and the Phase base class runs them through Next, returning to the first step after the
 * last. The order is: wait for the turn, choose targets and commands, resolve each kind of effect
 * in a fixed order, judge the end of the game, sync with the other players, update the data, then
 * the arena-specific steps and ArenaSendReady.
 */
using UnityEngine;

using LANRIVEX.Phase;

namespace LANRIVEX.Task
{
    public class ArenaBattle : Phase
    {
        public ArenaBattle() : base( ePHASETYPE.ARENA )
        {

        }

        public override void Initialize()
        {
            // Index 0, where Next returns after the final step and where Skip() resets to.
            m_phase.Add( new ArenaWaitPushTurnStart());	//	ターンスタート待ち

            //調整
            m_phase.Add( new ArenaTurnStart() );
            m_phase.Add( new ArenaTierSkill() );
            m_phase.Add( new ArenaTargetSelect() );
            m_phase.Add( new ArenaCommandSelect() );
            m_phase.Add( new ArenaCutin() );
            m_phase.Add( new ArenaWaitPushTurnEnd() );

            //戦闘シミュレート
            //蘇生
            m_phase.Add( new ArenaRebirth() );
            //回復
            m_phase.Add( new ArenaBuffHeal() );
            //挑発
            m_phase.Add( new ArenaTaunt() );
            //ディフェンドスキルの処理
            m_phase.Add( new ArenaGuard() );
            //シールド系スキルの処理
            m_phase.Add( new ArenaShield() );
            //デバフ
            m_phase.Add( new ArenaDebuff() );
            //アプラクシア系
            m_phase.Add( new ArenaApraxia() );
            //攻撃スキル
            m_phase.Add( new ArenaAttack() );
            //トリコン系
            m_phase.Add( new ArenaPrivavanComboEnemy() );
            // The enemy combo step runs before the ally one.
            m_phase.Add( new ArenaPrivavanComboAlly() );
            //状態変化による累積ダメージ・回復処理
            m_phase.Add( new ArenaDotHot() );
            //マニュアル式の気絶処理
            m_phase.Add( new ArenaFaintEnemyDirection() );
            m_phase.Add( new ArenaFaintAllyDirection() );
            //バリアトラッキング
            m_phase.Add( new ArenaBarrier() );

            //ターン終了時処理
            m_phase.Add( new ArenaJudgeGameEnd() );			// 勝利判定
            // The end-of-turn notice is sent only after the win judgment.
            m_phase.Add( new ArenaSendFinishTurnEnd() );	//  ターン終了通知
            m_phase.Add( new ArenaWaitSyncAllPlayer() );	//	同期を待つ
            m_phase.Add( new ArenaUpdateNextTurnInfo() );	//	データ更新
            m_phase.Add( new ArenaForceParamUpdate() );     //  ターンエンド時のキャラパラメータ更新

            // Tier handling and the arena exchange run after the parameter update and before the
            // ready notice.
            m_phase.Add( new ArenaTierChange() );           // Tier処理
            m_phase.Add( new ArenaExchange() );             // アリーナ専用

            // Last in the list, so the next Next call wraps back to ArenaWaitPushTurnStart.
            m_phase.Add( new ArenaSendReady() );            // Ready送信
        }
    }
}
