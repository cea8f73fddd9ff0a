/*
 * Grants each living target an HP barrier sized from the caster's Technique, status bonus and
 * skill Power, scaled by the target's HealCorrection.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectHpBarrier : EffectBase
    {
        public EffectHpBarrier(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            double bonus = GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar);
            // The base depends only on the caster, so it is computed once before the loop.
            // Technique 100, bonus 0 and Power 100 give (1.5 + 0 + 0.5) × 100 = 200.
            double baseHP = (caster.Technique*1.5/100.0 + bonus*15/100.0 + 0.5)*skillParameter.Power;

            foreach (var target in targets)
            {
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte)LogIndex.deadTarget);
                    continue;
                }
                _hitOccurred = true;
                uint healed = (uint) (baseHP*target.HealCorrection);
                damageInfo.AddDamage(target.LocalNpcId, healed, skillParameter.EffectType, 0, 0, null);
                ((UnitParameter) target).IncrementHpBarrier(healed);
            }
        }
    }
}
