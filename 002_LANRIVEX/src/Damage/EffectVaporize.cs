/*
 * Consumes a target's TotalDamage and DamageBonus debuffs and turns them into immediate damage.
 * After the dead and hit checks, a target with none of those debuffs is logged and skipped. A
 * resisted attempt runs the reactive ShieldStatusDebuff check instead. Otherwise a roll decides
 * how many debuffs to consume. Their stored per-action values times remaining actions are summed
 * as damage to the target and, when a boss body exists, as body damage. Each consumed debuff is
 * removed and listed in the log.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// 自分がかけたバフ系デバフを吸収する
    /// </summary>
    internal class EffectVaporize : EffectBase
    {
        public EffectVaporize(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            EnemyUnitParameter boss = unitManager.BossBody;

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

                var debuffs = target.SelectDebuffs(new byte[]
                    {
                        (byte) EBuffType.TotalDamage,
                        (byte) EBuffType.DamageBonus
                    });
                // An empty selection is logged under the deadTarget index and leaves the hit flag
                // unset.
                if (debuffs.Count <= 0)
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    continue;
                }
                _hitOccurred = true;

                // レジデバ
                if (IsRegist(skillParameter.EffectType, target))
                {
                    damageInfo.AddDamage(target.LocalNpcId, 0, (byte) LogIndex.regist, 0, 0, null);
                    // 受け身シールド
                    ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
                    continue;
                }
                
                byte actCount = CompatibleMath.Min(skillParameter.ActionCount, (byte) debuffs.Count);
                byte hitCount = 1;
                // The first removal is certain. Each further one, up to the smaller of ActionCount
                // and the debuff count, needs a roll under AdditionalActionProbability percent,
                // and the first failure stops the loop.
                for (; hitCount < actCount; hitCount++)
                {
                    if (CompatibleRandom.rand() < (skillParameter.AdditionalActionProbability/100.0))
                    {
                        continue;
                    }
                    break;
                }
                // Pops until hitCount debuffs remain; these are the ones consumed below.
                for (var i = (byte) (debuffs.Count - hitCount); i > 0; i--)
                {
                    debuffs.Pop();
                }
                IList<uint[]> releasedDebuffs = new List<uint[]>();
                double totalDebuffDmg = 0;
                double totalDebuffDmgBoss = 0;
                var enumerator = debuffs.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Each debuff adds Arg1 × remaining ActionCount × Power percent × the target's
                    // weakness correction: Arg1 50, 3 actions and Power 100 give 150 with a
                    // neutral correction. Arg2 gives the boss body share the same way, using the
                    // boss's weakness correction.
                    totalDebuffDmg += enumerator.Current.Arg1*enumerator.Current.ActionCount
                        *skillParameter.Power/100.0*WeaknessStatCorrection(target, true);
                    if (boss!=null)
                    {
                        totalDebuffDmgBoss += enumerator.Current.Arg2*enumerator.Current.ActionCount*
                          skillParameter.Power/100.0*WeaknessStatCorrection(boss, true);
                    }
                    target.RemoveDebuff(enumerator.Current.EffectType, enumerator.Current.ActionCount,
                                        enumerator.Current.Arg1, enumerator.Current.Arg2);
                    releasedDebuffs.Add(new uint[]
                        {
                            enumerator.Current.ActionCount,
                            (enumerator.Current.EffectType)
                        });
                }
                // The totals are truncated once, after summing, so fractions from several debuffs
                // can add up to a whole point.
                uint damageToHp = CompatibleMath.Truncate(totalDebuffDmg);
                uint damageToBody = CompatibleMath.Truncate(totalDebuffDmgBoss);
                Damaged(target, damageToHp);
                if (boss != null)
                {
                    boss.Damaged(damageToBody, true);
                }
                damageInfo.AddDamage(target.LocalNpcId, damageToHp, skillParameter.EffectType, damageToBody, 0, releasedDebuffs);

                // 受け身シールド
                ShieldContinue(target, new[] { (byte)EBuffType.ShieldStatusDebuff });
            }
        }
    }
}
