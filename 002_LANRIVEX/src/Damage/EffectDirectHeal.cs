/*
 * Heals each living target by CalcHeal of the caster's Technique and the skill Power, scaled by
 * the target's HealCorrection and truncated. Dead targets are logged and skipped.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectDirectHeal : EffectBase
    {
        public EffectDirectHeal(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (var target in targets)
            {
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }
                _hitOccurred = true;
                uint healed = CompatibleMath.Truncate(CalcHeal(caster.Technique, skillParameter.Power, true)
                    * target.HealCorrection);
                // The heal is logged with the skill's EffectType before Healed applies it to the
                // target.
                damageInfo.AddDamage(target.LocalNpcId, healed, skillParameter.EffectType, 0, 0,
                                     null);
                target.Healed(healed);
            }
        }
    }
}
