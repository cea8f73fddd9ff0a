/*
 * Puts the caster into guarding with this skill's parameters and registers the caster's id as a
 * guardian on each living target. Dead targets are logged and skipped, and the hit flag is never
 * set.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectGuard : EffectBase
    {
        public EffectGuard(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            // Both the caster and each living target are cast to PlayerUnitParameter, so any other
            // unit type makes the cast throw.
            var player = (PlayerUnitParameter) caster;
            player.EnableGuarding(skillParameter);
            foreach (var target in targets)
            {
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }

                damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType);

                ((PlayerUnitParameter) target).AddGuardian(caster.LocalNpcId);
            }
        }
    }
}
