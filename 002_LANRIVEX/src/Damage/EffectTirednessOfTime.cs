/*
 * Puts a timed debuff carrying the skill Power on each living target that is hit and does not
 * resist. The debuff is lengthened by one action on an additional turn. Unlike EffectTiredness, it
 * works on the given targets and stores the effect on the unit. Each resisted or applied target is
 * followed by the reactive ShieldStatusDebuff check.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectTirednessOfTime : EffectBase
    {
        public EffectTirednessOfTime(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (UnitParameter target in targets)
            {
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }

                if (!IsHit(target))
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }
                // The hit flag is set before the resistance check, so a resisted target still
                // counts as hit.
                _hitOccurred = true;

                // レジデバ
                if (IsRegist(skillParameter.EffectType, target))
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.regist, 0, 0, null);
                    // 受け身シールド
                    ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
                    continue;
                }

                // 被被被ダメージ
                byte actionCount = skillParameter.ActionCount;
                if (IsAdditionalTurn())
                {
                    actionCount++;
                }

                BuffAndDebuffParameter debuff = new BuffAndDebuffParameter(null);
                debuff.EffectType = skillParameter.EffectType;
                debuff.ActionCount = actionCount;
                // Arg1 holds the skill Power, and the log entry repeats it along with the final
                // action count.
                debuff.Arg1 = skillParameter.Power;
                debuff.Arg2 = 0;
                target.AddDebuff(debuff);

                damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, skillParameter.Power, actionCount, null);

                // 受け身シールド
                ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
            }
        }

    }
}
