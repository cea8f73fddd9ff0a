/*
 * Applies a heal-over-time buff to each living target, then runs the weapon feature for that
 * target; for a lute this adds an immediate extra heal. The total heal is split evenly over the
 * skill's action count. An additional turn adds one more tick at the same per-tick amount.
 */
using System.Collections.Generic;
using eSubCategory = LANRIVEX.Tables.Item.eSubCategory;

namespace Damage
{
    internal class EffectHealOverTime : EffectBase
    {
        public EffectHealOverTime(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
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

                uint healValue = CalcHeal(caster.Technique, skillParameter.Power, true);
                byte actionCount = skillParameter.ActionCount;
                // The per-tick amount is the total divided by ActionCount, clamped to 1..9999999:
                // 900 over 3 actions gives 300. The extra turn is added after the division, so 4
                // ticks of 300 follow.
                uint healValueTotal = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(healValue/ (double)actionCount), 1), 9999999);
                if (IsAdditionalTurn())
                {
                    actionCount++;
                }

                BuffAndDebuffParameter heal = new BuffAndDebuffParameter(null);
                heal.EffectType = skillParameter.EffectType;
                heal.ActionCount = actionCount;
                heal.Arg1 = healValueTotal;
                heal.Arg2 = 0;
                // Arg1 carries the per-tick amount.
                target.AddBuff(heal);
                
                damageInfo.AddDamage(target.LocalNpcId, 0, skillParameter.EffectType, 0, actionCount);


                ExecuteWeaponFeature(target);
            }
        }

        protected override void ExecuteWeaponFeatureEffect(UnitParameter target, byte offset)
        {
            eSubCategory itemType = args.skill.itemType;
            switch (itemType)
            {
                case eSubCategory.Lute:
                    // リュートの効果
                    var paramPos = (uint)(Consts.CONFIG_LUTE_DIRECT_HEAL_1_TO_2 + offset);
                    // The config value is a percent factor. The lute power is that factor times
                    // (Cost × 0.2 + 0.6), truncated: config 200 with Cost 10 gives 2.0 × 2.6 =
                    // 5.2, so power 5. This CalcHeal call passes false where the main heal passes
                    // true.
                    var px = G.configParamHolder.Param<uint>(paramPos, 1) / 100.0;
                    ushort power = (ushort) CompatibleMath.Truncate(px*(args.skill.MasterSkill.Cost*0.2 + 0.6));
                    uint healPoint = CalcHeal(caster.Technique, power, false);
                    damageInfo.AddDamage(target.LocalNpcId, healPoint, 30);
                    target.Healed(healPoint);
                    break;
            }
        }
    }
}
