/*
 * Adds the skill's ShieldBuff to each living target. The log records either the shield with its
 * action count or, when AddBuff refuses it, a shield stack overflow entry.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectShield : EffectBase
    {
        public EffectShield(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (var target in targets)
            {
                // No hit roll is made here and the hit flag is never set; only dead targets are
                // filtered out.
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }
                bool ret = target.AddBuff(skillParameter.ShieldBuff);
                if (ret)
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, 0,
                                         skillParameter.ActionCount);
                }
                else
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.shieldStackOverflow, 0);
                }
            }
        }
    }
}
