/*
 * Holds the calculations that every effect of a skill shares, for subclasses to use from their
 * Execute. The constructor captures the calculation arguments, one effect's parameters, the
 * action's guard manager and the target list. It also builds a damage accumulator over the same
 * damage log, so all results land in args.damageInfo. Judgment helpers roll CompatibleRandom.rand
 * against a clamped rate. Damage helpers multiply a base value by a chain of corrections. Shield
 * helpers use up and remove the target's shields and log when each one ends.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// 効果の基底クラス。命中・抵抗・ダメージ補正など効果に共通の計算を持つ
    /// </summary>
    internal abstract class EffectBase
    {
        protected DamageCalcArgs args;
        protected SkillParameter skillParameter;
        protected GuardManager guardManager;
        protected IList<UnitParameter> targets;
        protected DamageAccumulator damageAccumulator;

        /// <summary>
        /// These outcome flags are read from outside through HitOccurred, CriticalOccurred and
        /// DeadOccurred. They stay false unless a subclass sets them.
        /// </summary>
        protected bool _hitOccurred;
        protected bool _criticalOccurred;
        protected bool _deadOccurred;

        protected EffectBase(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> targets)
        {
            this.args = args;
            this.skillParameter = skillParameter;
            this.guardManager = guardManager;
            this.targets = targets;
            // Each effect gets its own accumulator, but it writes into the shared damageInfo and
            // consults the shared guard manager, so accumulated results and direct log calls go to
            // the same record.
            this.damageAccumulator = new DamageAccumulator(args.damageInfo, guardManager);
        }

        protected DamageInfo damageInfo { get { return args.damageInfo; } }
        protected UnitParameter caster { get { return args.caster; } }
        protected UnitParameterManager unitManager { get { return args.unitManager; } }

        public bool HitOccurred { get { return _hitOccurred; } }
        public bool CriticalOccurred { get { return _criticalOccurred; } }
        public bool DeadOccurred { get { return _deadOccurred; } }

        public abstract void Execute();

        #region 武器の効果

        /// <summary>
        /// 武器固有の効果。offsetはスキルレベル(1から)による設定値の位置
        /// </summary>
        protected void ExecuteWeaponFeature(UnitParameter target)
        {
            // Skill levels start at 1, so level 3 reads the setting at offset 2. Level 0 maps to
            // offset 0 instead of wrapping the byte to 255.
            byte offset = (byte)(args.skill.skillLevel > 0 ? args.skill.skillLevel - 1 : 0);
            ExecuteWeaponFeatureEffect(target, offset);
        }

        protected virtual void ExecuteWeaponFeatureEffect(UnitParameter target, byte offset)
        {
        }

        #endregion

        #region 判定

        /// <summary>
        /// 命中判定。直接ダメージは命中/回避の比(0.25～2.0)、それ以外は命中の割合(0.01～0.99)に技の命中率を掛ける
        /// </summary>
        protected bool IsHit(UnitParameter target)
        {
            double rate;
            // Direct damage uses accuracy divided by evasion. For example, 300 against 400 gives
            // 0.75; if that lies inside the clamp, a skill accuracy of 80 gives a hit rate of 0.6.
            if (skillParameter.IsDirectDamage())
            {
                double ratio = (double)caster.Accuracy / target.Evasion;
                ratio = CompatibleMath.Min(CompatibleMath.Max(ratio, Consts.ACCURACY_PROBABILITY_MIN), Consts.ACCURACY_PROBABILITY_MAX);
                rate = ratio * skillParameter.Accuracy / 100.0;
            }
            else
            {
                // Other effects use accuracy divided by the sum of accuracy and evasion. Equal
                // accuracy and evasion give 0.5, and the doubling below then leaves the skill's
                // own accuracy unchanged, so 80 stays 0.8 before the final clamp.
                double bonus = (double)caster.Accuracy / (caster.Accuracy + target.Evasion);
                bonus = CompatibleMath.Min(CompatibleMath.Max(bonus, Consts.MAGIC_ACCURACY_PROBABILITY_BONUS_MIN), Consts.MAGIC_ACCURACY_PROBABILITY_BONUS_MAX);
                rate = skillParameter.Accuracy / 100.0 * bonus * 2.0;
                rate = CompatibleMath.Min(CompatibleMath.Max(rate, Consts.MAGIC_ACCURACY_PROBABILITY_MIN), Consts.MAGIC_ACCURACY_PROBABILITY_MAX);
            }
            return CompatibleRandom.rand() < rate;
        }

        /// <summary>
        /// 抵抗判定。耐性と再発率の和(1～99%)で抵抗する
        /// </summary>
        protected bool IsRegist(byte effectType, UnitParameter target)
        {
            // Resistance is the target's own value for this effect type, plus the shared base
            // relapse value, plus the unit's per-type relapse value when it tracks one. For
            // example, 20 + 5 + 15 gives 40, a 40% chance to resist after clamping.
            double resist = target.Resistance(effectType) + damageInfo.RelapseResistance.Value;
            if (target.RelapseResistanceManager != null)
            {
                resist += target.RelapseResistanceManager.Get(effectType);
            }
            // The clamp is applied to the percentage before the division by 100, so its bounds are
            // in percent.
            resist = CompatibleMath.Min(CompatibleMath.Max(resist, Consts.RESISTANT_MIN), Consts.RESISTANT_MAX);
            return CompatibleRandom.rand() < resist / 100.0;
        }

        /// <summary>
        /// 追加ターン判定 (追加ターン率は1～50%)
        /// </summary>
        protected bool IsAdditionalTurn()
        {
            // The method returns before the clamp, so a skill with no extra-turn chance is never
            // raised to the minimum rate.
            if (skillParameter.AdditionalActionProbability == 0)
            {
                return false;
            }
            double rate = skillParameter.AdditionalActionProbability / 100.0;
            rate = CompatibleMath.Min(CompatibleMath.Max(rate, Consts.ADDITIONAL_TURN_BONUS_MIN), Consts.ADDITIONAL_TURN_BONUS_MAX);
            return CompatibleRandom.rand() < rate;
        }

        /// <summary>
        /// 武器カテゴリが無効の敵ならtrue
        /// </summary>
        protected bool IsInvalidMarkCategory(UnitParameter target)
        {
            EnemyUnitParameter enemy = target as EnemyUnitParameter;
            if (enemy == null)
            {
                return false;
            }
            return enemy.MarkDamageScale(skillParameter.MarkCategory) == eDAMAGESCALE.INVALID;
        }

        #endregion

        #region ダメージ・回復量

        /// <summary>
        /// 直接ダメージの基礎値 (会心と変動の前)
        /// </summary>
        protected double TotalDamage(UnitParameter target)
        {
            // The status bonus is added after the attack-minus-defence floor, so it still counts
            // when defence outweighs attack.
            double bonus = GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar);
            // Defence counts for a third: Atk 900 against Def 600 gives 700. A base below the
            // constant floor is raised to that floor.
            double damage = CompatibleMath.Max(caster.Atk - target.Def / 3.0, Consts.DIRECT_DAMAGE_BASE_MIN) + bonus;
            // The corrections are plain factors applied in sequence. Power 150 multiplies by 1.5,
            // and an invalid weapon category multiplies by 0, which zeroes the whole result.
            damage *= skillParameter.Power / 100.0;
            damage *= ElementCorrection(target);
            // The weakness state raises damage and the down correction divides part of it back: a
            // weakness of 1.5 with a divisor of 1.2 leaves 1.25.
            damage *= WeaknessStatCorrection(target, false) / WeaknessDownCorrection(target);
            damage *= SpeciesCorrection(target);
            damage *= VectorCorrection(target);
            damage *= MarkCategoryCorrection(target);
            return damage;
        }

        /// <summary>
        /// 回復量。bonusなら技の能力値ボーナスを加える
        /// </summary>
        protected uint CalcHeal(ushort technique, ushort power, bool bonus)
        {
            // Technique 120 gives a rate of 1.2, so power 500 heals 600. When the status bonus
            // applies, it is divided by 10 and added to the rate before the multiplication.
            double rate = technique / 100.0;
            if (bonus)
            {
                rate += GetStatusBonus(caster, skillParameter.StatusDamageType, skillParameter.StatusDamagePar) / 10.0;
            }
            // The heal is truncated toward zero and capped at the damage maximum, so fractional
            // heals are dropped.
            return CompatibleMath.Min(CompatibleMath.Truncate(rate * power), Consts.DAMAGE_MAX);
        }

        /// <summary>
        /// 能力値によるボーナス (能力値 × par / 分母)
        /// </summary>
        protected double GetStatusBonus(UnitParameter unit, byte statusDamageType, ushort statusDamagePar)
        {
            // Max HP, attack and defence share one denominator constant, and the four other stats
            // use another. Any type outside these seven gives no bonus.
            switch (statusDamageType)
            {
                case Consts.STATUS_DAMAGE_TYPE_MAX_HP: return unit.MaxHp * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_UINT;
                case Consts.STATUS_DAMAGE_TYPE_ATK: return unit.Atk * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_UINT;
                case Consts.STATUS_DAMAGE_TYPE_DEF: return unit.Def * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_UINT;
                case Consts.STATUS_DAMAGE_TYPE_ACCURACY: return unit.Accuracy * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT;
                case Consts.STATUS_DAMAGE_TYPE_EVASION: return unit.Evasion * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT;
                case Consts.STATUS_DAMAGE_TYPE_CRITICAL: return unit.Critical * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT;
                case Consts.STATUS_DAMAGE_TYPE_TECHNIQUE: return unit.Technique * statusDamagePar / Consts.STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT;
            }
            return 0.0;
        }

        /// <summary>
        /// ボス本体に伝わるダメージ (部位への攻撃のみ)
        /// </summary>
        protected uint BossBodyDamage(UnitParameter target, uint damage, bool bySkill)
        {
            EnemyUnitParameter enemy = target as EnemyUnitParameter;
            // Only a boss region passes damage on, and only while the unit manager has a boss
            // body; in every other case nothing reaches the body.
            if (enemy == null || !enemy.IsBossRegion() || unitManager.BossBody == null)
            {
                return 0;
            }
            // The sync ratio is a percentage of the region's damage: 1000 at ratio 30 sends 300 to
            // the body, truncated.
            return CompatibleMath.Truncate(damage * enemy.DamageSyncRatio / 100.0);
        }

        protected void Damaged(UnitParameter target, uint damage)
        {
            target.Damaged(damage, true);
        }

        #endregion

        #region 補正

        /// <summary>
        /// 属性補正。弱点を突けば+0.5、強い相手なら-0.5、属性値の差1000毎に+1.0
        /// </summary>
        protected double ElementCorrection(UnitParameter target)
        {
            byte element = skillParameter.Element;
            if (element == Consts.ELEMENT_NONE)
            {
                return 1.0;
            }
            // Each 1000 points of element value that the caster holds over the target adds 1.0.
            // For example, 1500 against 500 gives 2.0, and a weakness match raises it to 2.5
            // before clamping.
            double cof = 1.0 + ((double)caster.ElementValue(element) - target.ElementValue(element)) / 1000.0;
            // Weak is checked first, so at most one of the two 0.5 adjustments applies.
            if (Element.IsWeak(element, target.Element))
            {
                cof += 0.5;
            }
            else if (Element.IsStrong(element, target.Element))
            {
                cof -= 0.5;
            }
            // The fatal weakness state is checked ahead of the player and monster ranges, so its
            // own clamp range applies to both sides.
            if (target.WeaknessStat == Consts.WEAKNESS_STAT_FATAL)
            {
                return CompatibleMath.Min(CompatibleMath.Max(cof, Consts.ELEMENT_CORRECTION_STRONG_MIN), Consts.ELEMENT_CORRECTION_STRONG_MAX);
            }
            if (target.IsPlayer())
            {
                return CompatibleMath.Min(CompatibleMath.Max(cof, Consts.ELEMENT_CORRECTION_MIN), Consts.ELEMENT_CORRECTION_MAX);
            }
            return CompatibleMath.Min(CompatibleMath.Max(cof, Consts.ELEMENT_CORRECTION_MONSTER_MIN), Consts.ELEMENT_CORRECTION_MONSTER_MAX);
        }

        /// <summary>
        /// 弱点状態の補正 (魔法効果は半分)
        /// </summary>
        protected double WeaknessStatCorrection(UnitParameter target, bool isMagic)
        {
            double cof;
            switch (target.WeaknessStat)
            {
                case Consts.WEAKNESS_STAT_HARD: cof = 0.5; break;
                case Consts.WEAKNESS_STAT_WEAK: cof = 1.5; break;
                case Consts.WEAKNESS_STAT_VITAL: cof = 2.0; break;
                case Consts.WEAKNESS_STAT_FATAL: cof = 3.0; break;
                default: cof = 1.0; break;
            }
            // Magic halves the distance from 1.0: fatal 3.0 becomes 2.0 and hard 0.5 becomes 0.75.
            // TotalDamage passes false, so direct damage gets the full factor.
            if (isMagic)
            {
                cof = 1.0 + (cof - 1.0) / 2.0;
            }
            return cof;
        }

        /// <summary>
        /// 弱点を和らげる補正 (割る値、下限0.5)
        /// </summary>
        protected double WeaknessDownCorrection(UnitParameter target)
        {
            // The comparison relies on the weakness-state codes being ordered: any state
            // numerically below the weak code returns a neutral divisor.
            if (target.WeaknessStat < Consts.WEAKNESS_STAT_WEAK)
            {
                return 1.0;
            }
            // The target's weakness-lowering attribute raises the divisor and a weakness-down
            // debuff reduces it. Values of 30 and 10 give 1.2, while a large enough debuff drops
            // the divisor to the floor.
            double cof = 1.0 + target.Attribute.LoweringWeakness / 100.0 - target.DebuffPower(Consts.EFFECT_TYPE_WEAKNESS_DOWN) / 100.0;
            return CompatibleMath.Max(cof, Consts.WEAKNESS_DOWN_MIN);
        }

        /// <summary>
        /// 種族特効 (技の種族と一致すれば1.5倍)
        /// </summary>
        protected double SpeciesCorrection(UnitParameter target)
        {
            if (skillParameter.Species != Consts.SPECIES_NONE && skillParameter.Species == target.Species)
            {
                return 1.5;
            }
            return 1.0;
        }

        /// <summary>
        /// 技の向きの補正 (1.0～4.0、向き耐性で下がる)
        /// </summary>
        protected double VectorCorrection(UnitParameter target)
        {
            if (skillParameter.Vector == Consts.VECTOR_NONE)
            {
                return 1.0;
            }
            // Tolerance scales the skill's bonus down, and a tolerance of 100 or more removes it.
            // Ratio 200 with tolerance 25 gives 1 + 2 × 0.75 = 2.5 before clamping.
            double cof = 1.0 + skillParameter.VectorRatio / 100.0 * CompatibleMath.Max(1.0 - target.Attribute.VectorTolerance / 100.0, 0.0);
            return CompatibleMath.Min(CompatibleMath.Max(cof, Consts.VECTOR_CORRECTION_MIN), Consts.VECTOR_CORRECTION_MAX);
        }

        /// <summary>
        /// 武器カテゴリによる敵のダメージ比率
        /// </summary>
        protected double MarkCategoryCorrection(UnitParameter target)
        {
            EnemyUnitParameter enemy = target as EnemyUnitParameter;
            if (enemy == null)
            {
                return 1.0;
            }
            switch (enemy.MarkDamageScale(skillParameter.MarkCategory))
            {
                case eDAMAGESCALE.RESIST: return 0.5;
                case eDAMAGESCALE.INVALID: return 0.0;
                case eDAMAGESCALE.HALF_AGAIN: return 1.5;
                case eDAMAGESCALE.TWICE: return 2.0;
            }
            return 1.0;
        }

        #endregion

        #region シールド・ガード

        /// <summary>
        /// 受け身シールドの持続判定: 対象の指定の種類(nullなら全種)のシールドを1回分使い、尽きたら外す
        /// </summary>
        protected void ShieldContinue(UnitParameter target, byte[] shieldTypes)
        {
            // The loop runs over a copy of the buff list because RemoveBuff changes target.Buffs
            // during the loop.
            foreach (BuffAndDebuffParameter shield in new List<BuffAndDebuffParameter>(target.Buffs))
            {
                if (!IsShield(shield.EffectType))
                {
                    continue;
                }
                // A null list means every shield type, while an empty array matches none.
                if (shieldTypes != null && System.Array.IndexOf(shieldTypes, shield.EffectType) < 0)
                {
                    continue;
                }
                // A shield with 2 uses left drops to 1 on this call and is removed on the next
                // call. A count of 1 or 0 ends the shield now and logs its end.
                if (shield.ActionCount > 1)
                {
                    shield.ActionCount--;
                    continue;
                }
                target.RemoveBuff(shield.EffectType, null, null, null);
                damageInfo.AddShieldEnd(target.LocalNpcId, shield.EffectType);
            }
        }

        /// <summary>
        /// Every effect code between the protect and stun shield codes, inclusive, counts as a
        /// shield, so new shield codes must stay inside that range.
        /// </summary>
        public static bool IsShield(byte effectType)
        {
            return effectType >= Consts.EFFECT_TYPE_SHIELD_PROTECT && effectType <= Consts.EFFECT_TYPE_SHIELD_STUN;
        }

        /// <summary>
        /// 睡眠・スタンにかかった者はガードできなくなる
        /// </summary>
        protected void DisableGuarding(UnitParameter target)
        {
            PlayerUnitParameter player = target as PlayerUnitParameter;
            if (player != null)
            {
                player.DisableGuarding();
            }
        }

        #endregion
    }
}
