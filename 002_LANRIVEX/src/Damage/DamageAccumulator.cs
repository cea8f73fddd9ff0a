/*
 * Turns each damage event into a record in the shared DamageInfo. For each event it asks
 * GuardManager whether the origin unit was guarded: if so, a guard entry is written under the
 * guardian's id; otherwise a plain damage entry is written under the origin's own id. It also acts
 * as GuardManager's listener, passing guard decisions straight on to DamageInfo.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// ダメージ情報蓄積クラス.
    /// アクションにおけるダメージ情報（計算結果）を管理する。<br />
    /// 単位: 1アクション実行
    /// use: ダメージ計算
    /// </summary>
    /// <remarks>
    /// <include file='include_doc/Damage_13_DamageAccumulator.xml' path='doc/members[@name="DamageAccumulator"]/remarks/*'/>
    /// </remarks>
    class DamageAccumulator : IGuardListener
    {
        private DamageInfo damageInfo;
        /**
         * ガード管理クラス.
         */
        private GuardManager guardManager;
        /**
         * Constructor.
         */
        public DamageAccumulator(DamageInfo damageInfo, GuardManager guardManager)
        {
            this.damageInfo = damageInfo;
            this.guardManager = guardManager;
            // Registering here means guard decisions made after construction reach guardianDecided
            // on this instance.
            guardManager.SetGuardListener(this);
        }
        /**
         * ダメージ情報をリストに追加する
         */
        public void AddDamage(UnitParameter origin, byte effectType, byte actionCount = 0, IList<uint[]> options = null)
        {
            // ガードが実施されているかの判定.
            if (guardManager.IsGuardOccurred(origin))
            {
                // ガード成功時.
                UnitParameter guardian = guardManager.GetGuardian(origin);

                // The guardian's id is the entry's owner, and the guarded origin's id is passed
                // last so the entry still links back to the unit that was hit.
                damageInfo.AddGuard(guardian.LocalNpcId, 0, effectType, actionCount, options,origin.LocalNpcId);
            }
            else
            {
                // ガード失敗時.
                damageInfo.AddDamage(origin.LocalNpcId, 0, effectType, 0, actionCount, options);
            }
        }

        /// <summary>
        /// ガードの確定(ガードされる者，ガードする者)の情報を，ダメージ情報へ送る
        /// </summary>
        /// <param name="guardian"></param>
        /// <param name="guarded"></param>
        public void guardianDecided(byte guardian, byte guarded)
        {
            // Ids are forwarded unchanged; this method only bridges GuardManager and DamageInfo.
            damageInfo.RegisterGuard(guardian, guarded);
        }
    }
}
