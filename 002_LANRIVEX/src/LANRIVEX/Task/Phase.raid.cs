/*
 * Defines the boss (raid) battle's turn as an ordered list of steps, which the Phase base class
 * runs in order and loops back to RaidWaitPushTurnStart. The turn waits and initializes, takes
 * targets and commands, and resolves the effects: player skills come first and enemy attacks after
 * them, then damage and healing over time, faint handling and barriers. It then judges the end,
 * syncs, updates the data, recovers and retargets, handles newcomers and tier changes, and sends
 * ready. Because the Add order is the run order, moving a line changes when that step resolves
 * within the turn.
 */
using UnityEngine;

using LANRIVEX.Phase;

namespace LANRIVEX.Task
{
    //ボスバトル A.Command->B.Attack->C.Defence
    public class BossBattle : Phase
    {
        public BossBattle() : base( ePHASETYPE.BOSS )
        {

        }

        public override void Initialize()
        {
            // Index 0, the step that Next wraps to and Skip() resets to.
            m_phase.Add( new RaidWaitPushTurnStart() );	//	ターンスタート待ち
            // Runs before any command step in each turn.
            m_phase.Add( new RaidInitialize() );		//  新規参戦スキル初期化
            m_phase.Add( new RaidTurnStartPlayerStatus() );

            //調整
            m_phase.Add( new RaidTurnStart() );
            m_phase.Add( new RaidTargetSelect() );
            m_phase.Add( new RaidCommandInput() );
            m_phase.Add( new RaidCutin() );
            m_phase.Add( new RaidWaitPushTurnEnd() );

            //戦闘シミュレート
            //蘇生
            m_phase.Add( new RaidRebirth() );
            //回復
            m_phase.Add( new RaidBuffHeal() );
            //挑発
            m_phase.Add( new RaidTaunt() );
            //ディフェンドスキルの処理
            m_phase.Add( new RaidGuard() );
            //シールド系スキルの処理
            m_phase.Add( new RaidShield() );
            //デバフ
            m_phase.Add( new RaidDebuff() );
            //攻撃スキル
            m_phase.Add( new RaidAttack() );
            //トリコン系
            m_phase.Add( new RaidPrivavanCombo() );
            //アプラクシア系
            m_phase.Add( new RaidApraxia() );
            //マニュアル式の気絶処理
            m_phase.Add( new RaidFaintDirection() );
            //チャージングスキル
            m_phase.Add( new RaidChargeSkill() );
            //エネミースキル
            m_phase.Add( new RaidEnemyZakoAttack() );
            // Minor-enemy attacks resolve before the boss attack, and both come after every
            // player-side step above.
            m_phase.Add( new RaidEnemyAttack() );
            //状態変化による累積ダメージ・回復処理
            //パターンが違う2種類あり
            m_phase.Add( new RaidDotHot(2) );
            m_phase.Add( new RaidDotHot(1) );
            //ガード式の気絶処理
            m_phase.Add( new RaidGuardFaintDirection() );
            //バリアトラッキング
            m_phase.Add( new RaidBarrier() );
            //ターン終了時処理
            m_phase.Add( new RaidJudgeGameEnd() );			// 勝利判定
            m_phase.Add( new RaidSendFinishTurnEnd() );		//  ターン終了通知
            m_phase.Add( new RaidWaitSyncAllPlayer() );		//	同期を待つ
            m_phase.Add( new RaidUpdateNextTurnInfo() );	//	データ更新
            m_phase.Add( new RaidFaintRecover() );			//	戦闘不能を回復
            m_phase.Add( new RaidTargetChange() );			//	ターゲット変更
            m_phase.Add( new RaidCameraChange() );			//	ボス用カメラチェンジ

            // Tier animation runs before the parameter update and the newcomer step, while the
            // tier skill and tier change come after the newcomer.
            m_phase.Add( new RaidTierAnimation() );			//	Tier変化用エフェクト
            m_phase.Add( new RaidForceParamUpdate() );      //  ターンエンド時のキャラパラメータ更新

            //新規参戦は最後に入れる
            m_phase.Add( new RaidNewComer() );				//　新規参戦

            //Tierスキル
            m_phase.Add( new RaidTierSkill() );				//	Tier演出
            // Tier change follows the tier skill step, and both come before the burst reservation
            // check.
            m_phase.Add( new RaidTierChange() );			//	Tier変化


            //バースト予約のチェック
            m_phase.Add( new RaidChargeSkillReady() );

            // Last step; the next Next call wraps to RaidWaitPushTurnStart.
            m_phase.Add( new RaidSendReady() );				//	バトルの準備完了通知（敵の大量生成、MPの増減通知）
        }
    }
}
