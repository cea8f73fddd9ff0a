/*
 * Acts on the boss body alone and ignores the target list, returning at once when there is no boss
 * body. Otherwise it logs a dead, missed, resisted or applied result. The applied case only writes
 * a log entry with the skill Power cast to a byte; no debuff is stored on the unit.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectTiredness : EffectBase
    {
        public EffectTiredness(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            EnemyUnitParameter target = unitManager.BossBody;
            if (target == null)
            {
                return;
            }
            if (target.IsDead())
            {
                damageInfo.AddDamage(target.LocalNpcId, 0, (byte)LogIndex.deadTarget);
                return;
            }

            // A miss is logged under the deadTarget index and leaves the hit flag unset.
            if (!IsHit(target))
            {
                damageInfo.AddDamage(target.LocalNpcId, 0, (byte)LogIndex.deadTarget);
                return;
            }

            _hitOccurred = true;

            // レジデバ
            if (IsRegist(skillParameter.EffectType, target))
            {
                // A resisted attempt has already set the hit flag, and it still runs the reactive
                // ShieldStatusDebuff check.
                damageInfo.AddDamage(target.LocalNpcId, 0, (byte)LogIndex.regist, 0, 0, null);
                // 受け身シールド
                ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
                return;
            }

            // デバフ可能なら実行する
            damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, 0, (byte) skillParameter.Power, null);

            // 受け身シールド
            ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
        }

    }
}
