/*
 * Resolves a direct damage skill against each target, with guard redirection, hit, critical and
 * shield-protect rolls, boss body damage and reactive shields. For a player target the
 * GuardManager may pick a guardian, who then takes the hit while the guarded player takes a
 * reduced share; both appear in one guard log entry. Targets and guardian/guarded pairs are
 * recorded in a ContinuanceDecisionUnitParameterManager during the loop. Only after every target
 * is resolved do the units it returns fire their reactive shields: counter, stun, heal and
 * rebirth. The weapon feature runs before any target is processed.
 */
using System.Collections.Generic;
using eSubCategory = LANRIVEX.Tables.Item.eSubCategory;

namespace Damage
{
    internal class EffectDirectDamage : EffectBase
    {
        public EffectDirectDamage(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
            : base(args, skillParameter, guardManager, targets)
        {
        }

        public override void Execute()
        {
            // Collects targets and guard pairs so reactive shields are resolved once, after every
            // hit has landed.
            ContinuanceDecisionUnitParameterManager decisionManager
                = new ContinuanceDecisionUnitParameterManager();
            // 暫定で武器の効果を先にやる
            ExecuteWeaponFeature(null);
            foreach (UnitParameter target in targets)
            {
                UnitParameter realTarget = target;
                bool guarded = false;
                PlayerUnitParameter defaultTarget = null;
                decisionManager.AddTarget(target);
                if (realTarget.IsPlayer())
                {
                    var player = (PlayerUnitParameter) realTarget;
                    // DecideGuardian must run before IsGuardOccurred and GetGuardian. From here
                    // on, realTarget is the guardian and defaultTarget is the player originally
                    // aimed at.
                    guardManager.DecideGuardian(player);
                    if (guardManager.IsGuardOccurred(player))
                    {
                        defaultTarget = player;
                        realTarget = guardManager.GetGuardian(player);
                        guarded = true;
                        decisionManager.AddGuardianAndGuarded(realTarget, defaultTarget);
                    }
                }
                // Units in IsInvalidMarkCategory take no damage. A guarded hit is still logged as
                // a guard pair, so both units appear in the log.
                if (IsInvalidMarkCategory(realTarget))
                {
                    if (guarded)
                    {
                        damageInfo.AddGuard(realTarget.LocalNpcId, 0, 0xFF, 0, null, defaultTarget.LocalNpcId, 0, 0, 0,
                                            null);
                    }
                    else
                    {
                        damageInfo.AddDamage(realTarget.LocalNpcId, 0, (byte) LogIndex.invalidTarget);
                    }
                    continue;
                }
                //// ダメージ計算  
                var damage = CompatibleMath.Truncate(TotalDamage(realTarget));
                //// 回避
                if (!IsHit(realTarget))
                {
                    // A miss is logged under the deadTarget index, as a guard entry when guarded,
                    // and the loop moves on without setting the hit flag.
                    if (guarded)
                    {
                        damageInfo.AddGuard(realTarget.LocalNpcId, 0, (byte) LogIndex.deadTarget, 0, null,
                                            defaultTarget.LocalNpcId, 0, 0, 0, null);
                    }
                    else
                    {
                        damageInfo.AddDamage(realTarget.LocalNpcId, 0, (byte) LogIndex.deadTarget);
                    }
                    continue;
                }

                //// ヒットした
                _hitOccurred = true;

                ////>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
                ////
                //// ダメージ補正とログ生成
                ////

                double issuedDamage = damage*CompatibleRandom.rand(0.95, 1.05);
                // Damage is scaled by a random factor between 0.95 and 1.05 and clamped to
                // 1..9999999, so a base of 1000 yields 950 to 1050.
                issuedDamage = CompatibleMath.Min(CompatibleMath.Max(issuedDamage, 1.0), 9999999.0);

                // ガードダメージかどうかのチェック
                // 適切でないかもしれないが、通常ダメージ計算メソッドから改造したためそうなった
                byte hitMark = 1;
                bool critical = false;
                // When guarded, a second IsHit roll against the guardian decides the guard. A
                // failed roll marks the guard as broken and treats the hit as critical; otherwise
                // SetGuardSuccess records the guard as held. Unguarded hits use the normal
                // critical roll instead.
                if (guarded)
                {
                    // ガードを上回るダメージだった
                    critical = !IsHit(realTarget); 
                    damageInfo.SetGuardSuccess(realTarget.LocalNpcId, defaultTarget.LocalNpcId, !critical);
                }
                else
                {
                    critical = IsCritical(realTarget);
                }
                // A critical multiplies by CriticalCorrection and sets the hit mark used for every
                // log entry of this hit.
                if (critical)
                {
                    issuedDamage *= CriticalCorrection();
                    hitMark = (byte) LogIndex.criticalHit;
                    _criticalOccurred = true;
                }

                // シールドプロテクトのチェック
                var syslog = new List<uint[]>();
                // Shield protect on the unit taking the hit scales the damage down and adds a
                // system log entry.
                if (realTarget.HasShieldProtect())
                {
                    issuedDamage *= ShieldProtectCorrection(realTarget);
                    syslog.Add(new uint[] {0, 70});
                }
                var issuedDamageToHp = CompatibleMath.Truncate(issuedDamage);
                // The HP amount is truncated and clamped again because the critical and shield
                // multipliers may have moved it outside 1..9999999.
                issuedDamageToHp = CompatibleMath.Min(CompatibleMath.Max(issuedDamageToHp, 1), 9999999);
                // Boss body damage is taken from this amount, before any guard reduction. It
                // reaches the boss body whether or not the hit was guarded.
                uint bodyDamage = BossBodyDamage(realTarget, issuedDamageToHp, true);
                if (unitManager.BossBody != null)
                {
                    unitManager.BossBody.Damaged(bodyDamage, true);
                }

                // The unguarded path logs first, then applies HP damage, then clears
                // NegativeGuard, then raises the death flag. The guard path below repeats these
                // steps for both units.
                if (!guarded)
                {
                    // 戦闘ログ積む
                    damageInfo.AddDamage(realTarget.LocalNpcId, issuedDamageToHp, hitMark, bodyDamage, 0, syslog);
                    // HP減らすよ
                    Damaged(realTarget, issuedDamageToHp);
                    // ネガティブガードを解除
                    realTarget.RemoveDebuff((byte) ESkillType.NegativeGuard, null, null, null);
                    if (realTarget.IsDead())
                    {
                        _deadOccurred = true;
                    }
                    continue;
                }

                // ガード時の補正
                var defaultPlayer = (PlayerUnitParameter) realTarget;
                // defaultPlayer is the guardian, and its GuardSkillParameter supplies all three
                // reduction ratios. A held guard cuts the guardian's damage by Power percent, so
                // Power 40 turns 1000 into 600; a broken guard skips this cut.
                if (!critical)
                {
                    // ガードダメージの軽減
                    issuedDamageToHp = (uint)(issuedDamageToHp*getDamageReduction(defaultPlayer));
                }
                // ガード成功時
                var issuedDamageToGuardian = CompatibleMath.Truncate(issuedDamage * getGuardReduction(defaultPlayer));
                var syslog2 = new List<uint[]>();
                // The guarded player's share starts from the untruncated damage times (1 -
                // DamageRatio/100) and is then cut by that player's own shield protect. Despite
                // its name, issuedDamageToGuardian is the amount applied to defaultTarget.
                if (defaultTarget.HasShieldProtect())
                {
                    issuedDamageToGuardian = (uint)(issuedDamageToGuardian * ShieldProtectCorrection(defaultTarget));
                    syslog2.Add(new uint[] { 0, 70 });
                }
                // 方向補正
                double cof = (getVectorReduction(defaultPlayer));
                // Both amounts get the guardian's direction factor (1 - VectorRatio/100): with
                // ratio 20, 600 becomes 480. The guardian's amount is kept at least 1, and the
                // guarded player's amount is clamped to 1..9999999.
                issuedDamageToHp = CompatibleMath.Max(CompatibleMath.Truncate(issuedDamageToHp*cof), 1);
                issuedDamageToGuardian = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(issuedDamageToGuardian * cof), 1), 9999999);
                // 自分をガードした時は連撃以外の被ダメージを0にする
                if (realTarget == defaultTarget)
                {
                    // A player guarding itself takes only the guardian amount. Zeroing the second
                    // share and skipping the second Damaged call keeps the same unit from being
                    // hit twice.
                    issuedDamageToGuardian = 0;
                }

                // One AddGuard entry carries both units with the same hit mark and each unit's own
                // shield log.
                damageInfo.AddGuard(realTarget.LocalNpcId, issuedDamageToHp, hitMark, 0, syslog, 
                                    defaultTarget.LocalNpcId, issuedDamageToGuardian, hitMark, 0, syslog2);
                Damaged(realTarget, issuedDamageToHp);
                // ガードキャラは一応自分がガードしたときだけ
                if (realTarget != defaultTarget)
                {
                    Damaged(defaultTarget, issuedDamageToGuardian);
                }
                // ネガティブガードを解除
                realTarget.RemoveDebuff((byte) ESkillType.NegativeGuard, null, null, null);
                defaultTarget.RemoveDebuff((byte) ESkillType.NegativeGuard, null, null, null);

                // The death flag is raised if either unit of the pair died.
                if (realTarget.IsDead() || defaultTarget.IsDead())
                {
                    _deadOccurred = true;
                }

                //// ダメージ補正とログ生成
                ////<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
            }

            // 生存している受け身シールドをチェック
            var continuanceTargetList = decisionManager.ShieldUnitParameters();
            // ShieldUnitParameters decides which recorded units get reactive shield processing.
            // Each one runs ExecuteShield and then ShieldContinue with a null type list.
            List<UnitParameter>.Enumerator continuanceEnum = continuanceTargetList.GetEnumerator();
            while (continuanceEnum.MoveNext())
            {
                ExecuteShield(continuanceEnum.Current, caster);
                ShieldContinue(continuanceEnum.Current, null);
            }
        }

        /// <summary>
        /// ガードダメージの軽減
        /// </summary>
        private double getDamageReduction(PlayerUnitParameter guardian)
        {
            // Returns the multiplier left after the guard's Power percent, floored at 0: Power 40
            // gives 0.6, and Power 150 gives 0.
            return CompatibleMath.Max(0.0, 1 - guardian.GuardSkillParameter.Power/100.0);
        }

        /// <summary>
        /// 方向補正を取得
        /// </summary>
        private double getVectorReduction(PlayerUnitParameter guardian)
        {
            // Same shape as getDamageReduction, using VectorRatio: a ratio of 20 gives 0.8.
            return CompatibleMath.Max(0.0, 1 - guardian.GuardSkillParameter.VectorRatio/100.0);
        }

        /// <summary>
        /// 被ガードダメージ
        /// </summary>
        private double getGuardReduction(PlayerUnitParameter guardian)
        {
            // Same shape again, using DamageRatio; the result scales the guarded player's share.
            return CompatibleMath.Max(0.0, 1 - guardian.GuardSkillParameter.DamageRatio/100.0);
        }

        /// <summary>
        /// シールドプロテクトによるダメージ軽減
        /// </summary>
        private double ShieldProtectCorrection(UnitParameter target)
        {
            // Turns the unit's ShieldProtect Power into a multiplier clamped to 0..0.99. Power 40
            // gives 0.6, and Power 0 gives 0.99, so an active shield protect always removes at
            // least 1 percent.
            var issuedDamage = 1 - target.Power((byte)EBuffType.ShieldProtect)/100.0;
            return CompatibleMath.Min(CompatibleMath.Max(issuedDamage, 0.0), 0.99);
        }

        /// <summary>
        /// 受け身シールドの効果を発動
        /// </summary>
        private void ExecuteShield(UnitParameter target, UnitParameter caster)
        {
            // Here target is the shielded unit and caster is the skill's caster. Counter and stun
            // are skipped when IsBossCounter is true, while heal and rebirth still run.
            if (!damageInfo.IsBossCounter())
            {
                ShieldCounter(target, caster);
                ShieldStun(target, caster);
            }

            ShieldHeal(target);
            ShieldRebirth(target);
        }

        /// <summary>
        /// クリティカル判定
        /// </summary>
        private bool IsCritical(UnitParameter target)
        {
            // Skills that are not direct damage never score a critical.
            if (!skillParameter.IsDirectDamage())
            {
                return false;
            }
            // A quarter of the Critical difference, floored at 0 and truncated to one decimal,
            // counts as percent, plus a base 1 percent, plus CriticalRatio above 100. Caster 60
            // against target 19 gives 10.25, truncated to 10.2, for a rate of 0.112 at ratio 100.
            // The rate is clamped to 0.01..0.99.
            double diff = ((double)caster.Critical - target.Critical)/4.0;
            if (diff < 0)
            {
                diff = 0;
            }
            diff = CompatibleMath.Truncate(diff*10)/10.0; // 切り捨て
            double rate = diff*0.01 + 0.01 + (skillParameter.CriticalRatio - 100.0)/100.0;
            rate = CompatibleMath.Min(CompatibleMath.Max(rate, 0.01), 0.99);
            return CompatibleRandom.rand() < rate;
        }

        /// <summary>
        /// クリティカル補正を取得
        /// </summary>
        private double CriticalCorrection()
        {
            // 敵のクリティカル耐性は見ない
            double cof = (caster.CriticalDamageProbability/100.0)*(skillParameter.CriticalDamageRatio/100.0);
            // CriticalDamageProbability 150 with ratio 100 gives 1.5. The clamp to 1.01..4.0 means
            // a critical always raises damage.
            return CompatibleMath.Min(CompatibleMath.Max(cof, 1.01), 4.0);
        }

        /// <summary>
        /// カウンターシールドによる反撃
        /// </summary>
        private void ShieldCounter(UnitParameter caster, UnitParameter target)
        {
            // The parameter named caster is the unit holding the counter shield, and target is the
            // unit hit back; ExecuteShield passes them in that order.
            if (target == null)
            {
                return;
            }
            if (caster.IsDead())
            {
                return;
            }
            if (target.IsDead())
            {
                return;
            }
            if (!caster.HasShieldCounter())
            {
                return;
            }
            // The first ShieldCounter buff returned supplies Arg1, the percent applied to the
            // counter.
            var debuff = caster.SelectBuffs(new byte[] {(byte) EBuffType.ShieldCounter}).Peek();

            // Counter damage is Atk minus a third of the target's Def, floored at 0, then
            // multiplied by Arg1 percent and the weakness corrections. Atk 300, Def 150 and Arg1
            // 80 give 200. The result is clamped to 1..9999999, so even a zero base deals 1.
            double damageToBody = CompatibleMath.Max(caster.Atk - target.Def/3.0, 0);
            damageToBody = damageToBody*(debuff.Arg1/100.0)*WeaknessStatCorrection(target, false) /
                           WeaknessDownCorrection(target);

            var damageToHp
                = CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(damageToBody), 1), 9999999);
            Damaged(target, damageToHp);

            // The counter also feeds boss body damage and is logged against the shield holder.
            uint bodyDamage = BossBodyDamage(target, damageToHp, false);
            if (unitManager.BossBody != null)
            {
                unitManager.BossBody.Damaged(bodyDamage, true);
            }

            damageInfo.AddShieldCounter(caster.LocalNpcId, damageToHp, bodyDamage);
        }

        /// <summary>
        /// スタンシールドによる反撃
        /// </summary>
        private void ShieldStun(UnitParameter caster, UnitParameter target)
        {
            // The parameters follow the ShieldCounter order: caster holds the stun shield, and
            // target receives the stun.
            if (target == null)
            {
                return;
            }
            if (caster.IsDead())
            {
                return;
            }
            if (target.IsDead())
            {
                return;
            }
            if (!caster.HasShieldStun())
            {
                return;
            }
            // A resisted stun is logged with the regist index, and no debuff is added.
            if (IsRegist((byte) EBuffType.Stun, target))
            {
                damageInfo.AddShieldStun(caster.LocalNpcId, (byte)LogIndex.regist, 0);
                return;
            }

            // The stun lasts as many actions as the ShieldStun Power, stores the shield holder's
            // id in Arg1 and is cancelable. If AddDebuff refuses it, the attempt is logged as
            // noEffect.
            byte actionCount = (byte) caster.Power((byte) EBuffType.ShieldStun);
            BuffAndDebuffParameter stun = new BuffAndDebuffParameter(null);
            stun.EffectType = (byte)EBuffType.Stun;
            stun.ActionCount = actionCount;
            stun.Arg1 = caster.LocalNpcId;
            stun.Arg2 = 0;
            stun.Cancelable = true;
            if (target.AddDebuff(stun))
            {
                damageInfo.AddShieldStun(caster.LocalNpcId, (byte) EBuffType.Stun, actionCount);
            }
            else
            {
                damageInfo.AddShieldStun(caster.LocalNpcId, (byte)LogIndex.noEffect, 0);
            }
        }

        /// <summary>
        /// 回復シールドによる回復
        /// </summary>
        private void ShieldHeal(UnitParameter target)
        {
            if (target == null)
            {
                return;
            }
            if (target.IsDead())
            {
                return;
            }
            if (!target.HasShieldHeal())
            {
                return;
            }
            // 回復シールドの発動効果は技術点によって変化しない
            uint healed = CompatibleMath.Truncate(CalcHeal(target.Technique, (ushort)target.Power((byte) EBuffType.ShieldHeal), false)*target.HealCorrection);
            // The amount is CalcHeal of the holder's Technique and ShieldHeal Power, scaled by the
            // holder's HealCorrection. The log entry names the skill's caster.
            target.Healed(healed);
            damageInfo.AddShieldHeal(target.LocalNpcId, healed, caster.LocalNpcId);
        }

        private void ShieldRebirth(UnitParameter target)
        {
            if (target == null)
            {
                return;
            }
            // Rebirth triggers only for a dead unit that holds ShieldRebirth.
            if (target.IsAlive())
            {
                return;
            }
            if (!target.HasShieldRebirth())
            {
                return;
            }

            // 回復シールドの発動効果は技術点によって変化しない
            uint healed = CalcHeal(target.Technique, (ushort) target.Power((byte) EBuffType.ShieldRebirth), false);
            // The log is written before Healed, and the buff is then removed, so each
            // ShieldRebirth fires once. Unlike ShieldHeal, no HealCorrection is applied.
            damageInfo.AddShieldRebirth(target.LocalNpcId, target.LocalNpcId, healed, target.MaxHp, caster.LocalNpcId);
            target.Healed(healed);
            target.RemoveBuff((byte) EBuffType.ShieldRebirth, null, null, null);
        }
        
        protected override void ExecuteWeaponFeatureEffect(UnitParameter target, byte offset)
        {
            // Only TwinShield has an effect here; offset selects which config slot is read.
            eSubCategory itemType = args.skill.itemType;
            switch (itemType)
            {
                case eSubCategory.TwinShield:
                    // ツインシールドの効果
                    var paramPos = (uint) (Consts.CONFIG_TWIN_SHIELD_ELEMENT_DOWN_1_TO_2 + offset);
                    // The config value is a percent of the caster's MaxHp: 10 with MaxHp 1000
                    // gives 100. That amount is scaled by each living player's HealCorrection and
                    // added to their HP barrier.
                    var px = G.configParamHolder.Param<uint>(paramPos, 1)/100.0;
                    var healed = caster.MaxHp*px;
                    foreach (PlayerUnitParameter player in unitManager.Players)
                    {
                        if (player.IsDead()) continue;
                        var healedForPlayer = (uint) (healed*player.HealCorrection);
                        player.IncrementHpBarrier(healedForPlayer);
                        damageInfo.AddDamage(player.LocalNpcId, healedForPlayer, (int) ESkillType.HpBarrierPlus);
                    }
                    break;
            }
        }
    }
}
