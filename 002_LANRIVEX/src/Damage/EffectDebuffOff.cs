/*
 * Strips debuffs from each living target of a skill. It collects the target's debuffs of the
 * skill's target effect types, rolls how many to remove, removes them, and logs each removed one
 * with its action count and effect type. Dead targets are logged and skipped. A living target with
 * none of those debuffs is logged with zero values.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectDebuffOff : EffectBase
    {
        public EffectDebuffOff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (UnitParameter target in targets)
            {
                if (target.IsDead())
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte)LogIndex.deadTarget);
                    continue;
                }
                // The hit flag is set before the debuff check, so a living target with nothing to
                // remove still counts as hit.
                _hitOccurred = true;
                var debuffs = target.SelectDebuffs(skillParameter.TargetEffectTypes());
                if (debuffs.Count <= 0)
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, 0);
                    continue;
                }
                byte actCount = CompatibleMath.Min(skillParameter.ActionCount, (byte) debuffs.Count);
                byte hitCount = 1;
                // The first removal is certain. Each further one, up to the smaller of ActionCount
                // and the debuff count, needs its own roll under AdditionalActionProbability
                // percent, and the first failed roll stops the loop. With ActionCount 3, four
                // debuffs and probability 50, hitCount ends at 1, 2 or 3.
                for (; hitCount < actCount; hitCount++)
                {
                    if (CompatibleRandom.rand() < (skillParameter.AdditionalActionProbability/100.0))
                    {
                        continue;
                    }
                    break;
                }
                // Pops Count minus hitCount entries so that exactly hitCount remain to be removed:
                // with four debuffs and hitCount 2, two are popped.
                for (var j = (byte) (debuffs.Count - hitCount); j > 0; j--)
                {
                    debuffs.Pop();
                }
                IList<uint[]> releasedDebuffs = new List<uint[]>();
                var enumerator = debuffs.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var debuff = enumerator.Current;
                    target.RemoveDebuff(debuff.EffectType, debuff.ActionCount, debuff.Arg1, debuff.Arg2);
                    releasedDebuffs.Add(new uint[]
                        {
                            debuff.ActionCount,
                            (debuff.EffectType)
                        });
                }
                damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, 0, 0,
                                     releasedDebuffs);
            }
        }
    }
}
