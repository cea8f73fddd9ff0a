/*
 * Places a poison damage-over-time debuff on each target, or on whichever unit GuardManager
 * returns as its guardian. Death, hit and resistance are checked against that unit, while every
 * log entry goes into the damage accumulator under the original target. The total poison damage is
 * split over the skill's action count. The reactive ShieldPoison check follows each resisted or
 * applied attempt.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectPoison : EffectBase
    {
        public EffectPoison(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (UnitParameter target in targets)
            {
                var realTarget = target;
                // DecideGuardian has to run before GetGuardian for this target.
                guardManager.DecideGuardian(realTarget);
                realTarget = guardManager.GetGuardian(realTarget);
                if (realTarget.IsDead())
                {
                    damageAccumulator.AddDamage(target, (byte)LogIndex.deadTarget, 0, null);
                    continue;
                }
                // A miss uses the same deadTarget index as a dead unit and leaves the hit flag
                // unset.
                if (!IsHit(realTarget))
                {
                    damageAccumulator.AddDamage(target, (byte)LogIndex.deadTarget, 0, null);
                    continue;
                }

                _hitOccurred = true;

                // レジデバ
                if (IsRegist(skillParameter.EffectType, realTarget))
                {
                    damageAccumulator.AddDamage(target, (byte)LogIndex.regist, 0, null);
                    // 受け身シールド
                    ShieldContinue(realTarget, new[] {(byte) EBuffType.ShieldPoison});
                    continue;
                }

                // 被大ダメージ
                var issuedDamage = MagicEffectForPoison(realTarget)*SpeciesCorrection(realTarget)*VectorCorrection(realTarget);
                var issuedDamageToHp = CompatibleMath.Truncate(issuedDamage);
                byte actionCount = skillParameter.ActionCount;
                // The per-tick damage is the total divided by ActionCount and clamped to
                // 1..9999999: 100 over 4 actions gives 25. An additional turn then adds a fifth
                // tick of 25.
                var issuedDamageTotal =
                    CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(issuedDamageToHp/(double)actionCount), 1), 9999999);
                if (IsAdditionalTurn())
                {
                    actionCount++;
                }

                var debuff = new BuffAndDebuffParameter(null);
                debuff.EffectType = skillParameter.EffectType;
                debuff.ActionCount = actionCount;
                debuff.Arg1 = (uint) issuedDamageTotal;
                // Arg2 holds the boss body share of one tick, computed from the per-tick amount.
                debuff.Arg2 = BossBodyDamage(realTarget, issuedDamageTotal, true);
                realTarget.AddDebuff(debuff);

                damageAccumulator.AddDamage(target, skillParameter.EffectType, actionCount, null);

                // 受け身シールド
                ShieldContinue(target, new[] {(byte) EBuffType.ShieldPoison});
            }
        }

        protected uint MagicEffectForPoison(UnitParameter target)
        {
            // Total poison damage is (Technique/100 + status bonus/10) × Power × the element and
            // weakness corrections ÷ WeaknessDownCorrection, truncated. Technique 200, bonus 0,
            // Power 50 and neutral corrections give 100.
            return
                CompatibleMath.Truncate((caster.Technique/100.0 +
                                         GetStatusBonus(caster, skillParameter.StatusDamageType,
                                                        skillParameter.StatusDamagePar)/10.0)*skillParameter.Power
                                        *ElementCorrection(target)*WeaknessStatCorrection(target, true)/
                                        WeaknessDownCorrection(target));
        }
    }
}
