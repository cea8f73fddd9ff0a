/*
 * Heals every target by CalcHeal of the caster's Technique and the skill Power, with no dead or
 * alive check. The log entry carries the target's MaxHp.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectRebirth : EffectBase
    {
        public EffectRebirth(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (var target in targets)
            {
                _hitOccurred = true;
                uint healValue = CalcHeal(caster.Technique, skillParameter.Power, true);
                // CalcHeal returns an unsigned value, so this catches 0 and raises it to 1; Healed
                // therefore always receives at least 1.
                if (healValue <= 0)
                {
                    healValue = 1;
                }
                damageInfo.AddDamage(target.LocalNpcId, healValue, 50, target.MaxHp);
                target.Healed(healValue);
            }
        }
    }
}
