/*
 * Inflicts a status ailment debuff on each target, or on its guardian, after that unit passes the
 * dead, hit and resistance checks. A successful debuff stores the caster id and skill Power. It
 * also registers the effect type with the unit's RelapseResistanceManager and, for sleep or stun,
 * ends the unit's guarding. Log entries go to the damage accumulator under the original target.
 * The reactive ShieldStatusDebuff check follows each resisted, applied or refused attempt.
 */
using System.Collections.Generic;

namespace Damage
{
    internal class EffectStatusDebuff : EffectBase
    {
        public EffectStatusDebuff(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            foreach (UnitParameter target in targets)
            {
                var realTarget = target;
                guardManager.DecideGuardian(realTarget);
                realTarget = guardManager.GetGuardian(realTarget);
                if (realTarget.IsDead())
                {
                    damageAccumulator.AddDamage(target, (byte) LogIndex.deadTarget, 0, null);
                    continue;
                }
                if (!IsHit(realTarget))
                {
                    damageAccumulator.AddDamage(target, (byte) LogIndex.deadTarget, 0, null);
                    continue;
                }
                _hitOccurred = true;

                // レジデバ
                if (IsRegist(skillParameter.EffectType, realTarget))
                {
                    damageAccumulator.AddDamage(target, (byte)LogIndex.regist, 0, null);
                    // 受け身シールド
                    ShieldContinue(target, new[] {(byte) EBuffType.ShieldStatusDebuff});
                    continue;
                }

                // 状態異常
                byte actionCount = skillParameter.ActionCount;
                // An additional turn lengthens the ailment by one action.
                if (IsAdditionalTurn())
                {
                    actionCount++;
                }

                var debuff = new BuffAndDebuffParameter(null);
                debuff.EffectType = skillParameter.EffectType;
                debuff.ActionCount = actionCount;
                debuff.Arg1 = caster.LocalNpcId;
                debuff.Arg2 = skillParameter.Power;
                debuff.Cancelable = skillParameter.IsCancelable();

                // Relapse resistance is registered only when AddDebuff accepts the debuff. A
                // refusal is logged as noEffect but still reaches the reactive shield check.
                if (realTarget.AddDebuff(debuff))
                {
                    damageAccumulator.AddDamage(target, skillParameter.EffectType, actionCount, null);
                    realTarget.RelapseResistanceManager.Add(skillParameter.EffectType);
                    if (skillParameter.IsSleep() || skillParameter.IsStun())
                    {
                        // 睡眠とスタンはガード不能
                        DisableGuarding(realTarget);
                    }
                }
                else
                {
                    damageAccumulator.AddDamage(target, (byte) LogIndex.noEffect, 0, null);
                }

                // 受け身シールド
                ShieldContinue(target, new[] {(byte) EBuffType.ShieldStatusDebuff});
            }
        }
    }
}
