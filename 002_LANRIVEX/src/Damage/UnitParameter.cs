/*
 * Holds one battle unit's HP, base attributes and active buffs and debuffs, and derives its
 * effective stats from them for damage calculation. Each stat getter passes a base attribute
 * through Status, which adds the summed Arg1 of matching buffs and subtracts the summed Arg2 of
 * matching debuffs as percentages, then clamps the result to a range. The Add, Remove and Select
 * methods edit or query the two lists. Damaged, Healed and UpdateBuffsAndDebuffs change HP, and
 * the turn-end update applies bleed, poison and heal-over-time before counting durations down.
 * Player and enemy subclasses add guard state and boss, lane and weapon-scale data.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace Damage
{
    /// <summary>
    /// ダメージ計算用のユニットのパラメータ。能力値にはバフ・デバフが反映される
    /// </summary>
    public class UnitParameter
    {
        private byte localNpcId;
        private uint hp;
        private AttributeInfo attribute;
        /// <summary>
        /// Kept in order of application; SelectBuffs depends on this order to put the most recent
        /// buff on top.
        /// </summary>
        private List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
        private List<BuffAndDebuffParameter> debuffs = new List<BuffAndDebuffParameter>();
        /// <summary>
        /// May be null; the turn-end update checks for null before calling it.
        /// </summary>
        private RelapseResistanceManager relapseResistanceManager;
        private HpBarrier hpBarrier;

        /// <summary>
        /// 属性 (Consts.ELEMENT_*)
        /// </summary>
        public byte Element;

        /// <summary>
        /// 種族 (Consts.SPECIES_*)
        /// </summary>
        public byte Species;

        /// <summary>
        /// 弱点状態 (Consts.WEAKNESS_STAT_*)
        /// </summary>
        public byte WeaknessStat;

        /// <summary>
        /// The incoming lists are copied into this unit's own lists, so later Add or Remove calls
        /// do not change the caller's lists; a null list gives an empty one.
        /// </summary>
        public UnitParameter(byte localNpcId, uint hp, AttributeInfo attribute, IList<BuffAndDebuffParameter> buffs, IList<BuffAndDebuffParameter> debuffs, RelapseResistanceManager relapseResistanceManager, uint defaultHpBarrier)
        {
            this.localNpcId = localNpcId;
            this.hp = hp;
            this.attribute = attribute;
            if (buffs != null)
            {
                this.buffs.AddRange(buffs);
            }
            if (debuffs != null)
            {
                this.debuffs.AddRange(debuffs);
            }
            this.relapseResistanceManager = relapseResistanceManager;
            // Damaged routes damage through this barrier first when asked to, and
            // IncrementHpBarrier and the turn-end update act on it.
            this.hpBarrier = new HpBarrier(0, defaultHpBarrier);
        }

        public byte LocalNpcId { get { return localNpcId; } }
        public uint Hp { get { return hp; } }
        public AttributeInfo Attribute { get { return attribute; } }
        public List<BuffAndDebuffParameter> Buffs { get { return buffs; } }
        public List<BuffAndDebuffParameter> Debuffs { get { return debuffs; } }
        public RelapseResistanceManager RelapseResistanceManager { get { return relapseResistanceManager; } }
        public HpBarrier HpBarrier { get { return hpBarrier; } }

        #region 能力値

        /// <summary>
        /// The HP ceiling depends on IsPlayer, so the PlayerUnitParameter override selects the
        /// character cap and every other unit gets the enemy cap.
        /// </summary>
        public uint MaxHp { get { return Status(attribute.MaxHp, Consts.EFFECT_TYPE_MAX_HP_UP, Consts.EFFECT_TYPE_MAX_HP_DOWN, Consts.HP_MIN, IsPlayer() ? Consts.HP_MAX_CHARACTER : Consts.HP_MAX_ENEMY); } }
        public uint Atk { get { return Status(attribute.Atk, Consts.EFFECT_TYPE_ATK_UP, Consts.EFFECT_TYPE_ATK_DOWN, Consts.ATK_MIN, Consts.ATK_MAX); } }
        public uint Def { get { return Status(attribute.Def, Consts.EFFECT_TYPE_DEF_UP, Consts.EFFECT_TYPE_DEF_DOWN, Consts.DEF_MIN, Consts.DEF_MAX); } }
        public ushort Accuracy { get { return (ushort)Status(attribute.Accuracy, Consts.EFFECT_TYPE_ACCURACY_UP, Consts.EFFECT_TYPE_ACCURACY_DOWN, Consts.ACCURACY_MIN, Consts.ACCURACY_MAX); } }
        public ushort Evasion { get { return (ushort)Status(attribute.Evasion, Consts.EFFECT_TYPE_EVASION_UP, Consts.EFFECT_TYPE_EVASION_DOWN, Consts.EVASION_MIN, Consts.EVASION_MAX); } }
        public ushort Critical { get { return (ushort)Status(attribute.Critical, Consts.EFFECT_TYPE_CRITICAL_UP, Consts.EFFECT_TYPE_CRITICAL_DOWN, Consts.CRITICAL_MIN, Consts.CRITICAL_MAX); } }
        public ushort CriticalDamageProbability { get { return (ushort)Status(attribute.CriticalDamageProbability, Consts.EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_UP, Consts.EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_DOWN, Consts.CRITICAL_DAMAGE_PROBABILITY_MIN, Consts.CRITICAL_DAMAGE_PROBABILITY_MAX); } }
        public ushort Technique { get { return (ushort)Status(attribute.Technique, Consts.EFFECT_TYPE_TECHNIQUE_UP, Consts.EFFECT_TYPE_TECHNIQUE_DOWN, Consts.TECHNIQUE_MIN, Consts.TECHNIQUE_MAX); } }

        /// <summary>
        /// 回復量の補正 (回復ブレイクで下がる)
        /// </summary>
        public double HealCorrection
        {
            // Heal-block debuffs reduce healing by the sum of their Arg2 as a percent, kept within
            // 0..1: Arg2 values of 30 and 20 give 1 - 0.5 = 0.5, and a total of 120 gives 0.
            get { return CompatibleMath.Min(CompatibleMath.Max(1.0 - DebuffPower(Consts.EFFECT_TYPE_BLOCK_HEAL) / 100.0, 0.0), 1.0); }
        }

        /// <summary>
        /// 属性値 (Consts.ELEMENT_*)
        /// </summary>
        public ushort ElementValue(byte element)
        {
            // Each element pairs its own base attribute with its own up and down effect types
            // under the shared element range; an element outside the five cases gives 0.
            switch (element)
            {
                case Consts.ELEMENT_FIRE: return (ushort)Status(attribute.Fire, Consts.EFFECT_TYPE_FIRE_UP, Consts.EFFECT_TYPE_FIRE_DOWN, Consts.ELEMENT_MIN, Consts.ELEMENT_MAX);
                case Consts.ELEMENT_WATER: return (ushort)Status(attribute.Water, Consts.EFFECT_TYPE_WATER_UP, Consts.EFFECT_TYPE_WATER_DOWN, Consts.ELEMENT_MIN, Consts.ELEMENT_MAX);
                case Consts.ELEMENT_TREE: return (ushort)Status(attribute.Tree, Consts.EFFECT_TYPE_TREE_UP, Consts.EFFECT_TYPE_TREE_DOWN, Consts.ELEMENT_MIN, Consts.ELEMENT_MAX);
                case Consts.ELEMENT_LIGHT: return (ushort)Status(attribute.Light, Consts.EFFECT_TYPE_LIGHT_UP, Consts.EFFECT_TYPE_LIGHT_DOWN, Consts.ELEMENT_MIN, Consts.ELEMENT_MAX);
                case Consts.ELEMENT_DARK: return (ushort)Status(attribute.Dark, Consts.EFFECT_TYPE_DARK_UP, Consts.EFFECT_TYPE_DARK_DOWN, Consts.ELEMENT_MIN, Consts.ELEMENT_MAX);
            }
            return 0;
        }

        /// <summary>
        /// 効果への耐性 (%)
        /// </summary>
        public ushort Resistance(byte effectType)
        {
            // The listed ailments return their stored resistance directly, with no buff or debuff
            // adjustment.
            switch (effectType)
            {
                case Consts.EFFECT_TYPE_BLEED: return attribute.Bleed;
                case Consts.EFFECT_TYPE_POISON: return attribute.Poison;
                case Consts.EFFECT_TYPE_TAUNT_ON: return attribute.Taunt;
                case Consts.EFFECT_TYPE_CONVERSION: return attribute.Conversion;
                case Consts.EFFECT_TYPE_SLEEP_ON: return attribute.Sleep;
                case Consts.EFFECT_TYPE_STUN_ON: return attribute.Stun;
                case Consts.EFFECT_TYPE_VAPORIZE: return attribute.Vaporize;
                case Consts.EFFECT_TYPE_TIREDNESS: return attribute.Tiredness;
                case Consts.EFFECT_TYPE_TIREDNESS_OF_TIME: return attribute.TirednessOfTime;
                case Consts.EFFECT_TYPE_BLOCK_HEAL: return attribute.BlockHeal;
                case Consts.EFFECT_TYPE_WEAKNESS_DOWN: return attribute.LoweringWeakness;
            }
            // Types not listed above fall into two ranges of type values that share one resistance
            // each: stat-down types from max HP down through one past technique down use
            // StatusDown, and element-down types use ElementDown. Anything else has 0 resistance.
            if (effectType >= Consts.EFFECT_TYPE_MAX_HP_DOWN && effectType <= Consts.EFFECT_TYPE_TECHNIQUE_DOWN + 1)
            {
                return attribute.StatusDown;
            }
            if (effectType >= Consts.EFFECT_TYPE_FIRE_DOWN && effectType <= Consts.EFFECT_TYPE_DARK_DOWN)
            {
                return attribute.ElementDown;
            }
            return 0;
        }

        /// <summary>
        /// 基礎値にバフ(Arg1%)とデバフ(Arg2%)を掛け、範囲に収める
        /// </summary>
        private uint Status(uint value, byte up, byte down, uint min, uint max)
        {
            // Buff and debuff percentages are added together before multiplying rather than
            // compounded. Example: base 1000 with a buff of Arg1 20 and a debuff of Arg2 10 gives
            // a rate of 1.1 and 1100 before clamping.
            double rate = 1.0 + Power(up) / 100.0 - DebuffPower(down) / 100.0;
            // When debuffs outweigh 100 plus buffs, the rate is negative; flooring the product at
            // 0 means such a unit ends at the range minimum after truncation and clamping.
            double result = CompatibleMath.Max(value * rate, 0.0);
            return CompatibleMath.Min(CompatibleMath.Max(CompatibleMath.Truncate(result), min), max);
        }

        #endregion

        #region 状態

        /// <summary>
        /// Base and enemy units count as non-players; PlayerUnitParameter overrides this.
        /// </summary>
        public virtual bool IsPlayer()
        {
            return false;
        }

        public bool IsDead()
        {
            // Zero HP is the only death test; Damaged floors HP at 0 instead of wrapping, so any
            // hit at or above current HP makes the unit dead.
            return hp == 0;
        }

        public bool IsAlive()
        {
            return !IsDead();
        }

        /// <summary>
        /// The shield checks look for a buff whose effect type equals the EBuffType value cast to a
        /// byte.
        /// </summary>
        public bool HasShieldProtect() { return HasBuff((byte)EBuffType.ShieldProtect); }
        public bool HasShieldCounter() { return HasBuff((byte)EBuffType.ShieldCounter); }
        public bool HasShieldStun() { return HasBuff((byte)EBuffType.ShieldStun); }
        public bool HasShieldHeal() { return HasBuff((byte)EBuffType.ShieldHeal); }
        public bool HasShieldRebirth() { return HasBuff((byte)EBuffType.ShieldRebirth); }

        public bool HasBuff(byte effectType)
        {
            // True if any buff of the type is present, whatever its remaining count.
            return buffs.Exists(b => b.EffectType == effectType);
        }

        public bool HasDebuff(byte effectType)
        {
            return debuffs.Exists(b => b.EffectType == effectType);
        }

        /// <summary>
        /// 指定のバフの効果量 (Arg1の合計)
        /// </summary>
        public uint Power(byte effectType)
        {
            // Buff strength is the sum of Arg1 over all buffs of the type. AddBuff keeps one per
            // type, but lists passed to the constructor are added unchecked and may hold several.
            uint power = 0;
            foreach (BuffAndDebuffParameter buff in buffs)
            {
                if (buff.EffectType == effectType)
                {
                    power += buff.Arg1;
                }
            }
            return power;
        }

        /// <summary>
        /// 指定の能力デバフの効果量 (Arg2の合計)
        /// </summary>
        public uint DebuffPower(byte effectType)
        {
            // Debuff strength sums Arg2, not Arg1; for bleed and poison, UpdateBuffsAndDebuffs
            // instead reads Arg1 as the unit's own damage and Arg2 as the amount passed to the
            // boss body.
            uint power = 0;
            foreach (BuffAndDebuffParameter debuff in debuffs)
            {
                if (debuff.EffectType == effectType)
                {
                    power += debuff.Arg2;
                }
            }
            return power;
        }

        #endregion

        #region バフ・デバフ

        /// <summary>
        /// バフを追加する。同じ種類は上書きし、上限を超えるならfalse
        /// </summary>
        public bool AddBuff(BuffAndDebuffParameter buff)
        {
            // A buff of a type already present replaces that entry in place, keeping its list
            // position, and succeeds even when the list is full; only a new type is checked
            // against BUFF_MAX.
            int index = buffs.FindIndex(b => b.EffectType == buff.EffectType);
            if (index >= 0)
            {
                // The list holds a new BuffAndDebuffParameter built from the argument, not the
                // argument itself.
                buffs[index] = new BuffAndDebuffParameter(buff);
                return true;
            }
            if (buffs.Count >= Consts.BUFF_MAX)
            {
                return false;
            }
            buffs.Add(new BuffAndDebuffParameter(buff));
            return true;
        }

        /// <summary>
        /// デバフを追加する。同じ種類がかかっている時と上限を超える時はfalse
        /// </summary>
        public bool AddDebuff(BuffAndDebuffParameter debuff)
        {
            // Unlike buffs, a debuff of a type already present is refused rather than refreshed,
            // so its remaining count is not reset; a full list also refuses.
            if (HasDebuff(debuff.EffectType))
            {
                return false;
            }
            if (debuffs.Count >= Consts.DEBUFF_MAX)
            {
                return false;
            }
            debuffs.Add(new BuffAndDebuffParameter(debuff));
            return true;
        }

        /// <summary>
        /// 一致するバフを外す (nullの項目は問わない)
        /// </summary>
        public void RemoveBuff(byte effectType, byte? actionCount, uint? arg1, uint? arg2)
        {
            // Removes every matching buff, not just the first; passing null for all three optional
            // values removes all buffs of the type.
            buffs.RemoveAll(b => Match(b, effectType, actionCount, arg1, arg2));
        }

        /// <summary>
        /// 一致するデバフを外す (nullの項目は問わない)
        /// </summary>
        public void RemoveDebuff(byte effectType, byte? actionCount, uint? arg1, uint? arg2)
        {
            debuffs.RemoveAll(b => Match(b, effectType, actionCount, arg1, arg2));
        }

        private static bool Match(BuffAndDebuffParameter p, byte effectType, byte? actionCount, uint? arg1, uint? arg2)
        {
            // Each optional value, when given, must equal the stored field exactly; null leaves
            // that field unchecked.
            return p.EffectType == effectType
                && (actionCount == null || p.ActionCount == actionCount)
                && (arg1 == null || p.Arg1 == arg1)
                && (arg2 == null || p.Arg2 == arg2);
        }

        /// <summary>
        /// 指定の種類のバフ (後からかかったものが上)
        /// </summary>
        public Stack<BuffAndDebuffParameter> SelectBuffs(byte[] effectTypes)
        {
            // Select pushes in list order, so popping returns the most recently added buff first;
            // a buff replaced by AddBuff keeps its original position.
            return Select(buffs, effectTypes);
        }

        /// <summary>
        /// 指定の種類の解除できるデバフ (後からかかったものが上)
        /// </summary>
        public Stack<BuffAndDebuffParameter> SelectDebuffs(byte[] effectTypes)
        {
            Stack<BuffAndDebuffParameter> result = new Stack<BuffAndDebuffParameter>();
            // Enumerating the stack from Select runs newest first, so this loop builds result with
            // the oldest cancelable debuff on top.
            foreach (BuffAndDebuffParameter debuff in Select(debuffs, effectTypes))
            {
                if (debuff.Cancelable)
                {
                    result.Push(debuff);
                }
            }
            // Building a new Stack from result reverses it again, putting the newest cancelable
            // debuff on top, in the same order as SelectBuffs.
            return new Stack<BuffAndDebuffParameter>(result);
        }

        private static Stack<BuffAndDebuffParameter> Select(List<BuffAndDebuffParameter> list, byte[] effectTypes)
        {
            Stack<BuffAndDebuffParameter> result = new Stack<BuffAndDebuffParameter>();
            foreach (BuffAndDebuffParameter p in list)
            {
                // An entry is taken when its type appears anywhere in effectTypes; an empty array
                // selects nothing.
                if (System.Array.IndexOf(effectTypes, p.EffectType) >= 0)
                {
                    result.Push(p);
                }
            }
            return result;
        }

        #endregion

        #region HP

        /// <summary>
        /// ダメージを受ける。HPバリアが先に受け止める
        /// </summary>
        public void Damaged(uint damage, bool useBarrier)
        {
            // With useBarrier the barrier absorbs first and only what it returns reaches HP;
            // without it, the full damage applies.
            uint rest = useBarrier ? hpBarrier.Damage(damage) : damage;
            // Damage at or above current HP sets 0 instead of underflowing the unsigned value: 50
            // HP taking 80 ends at 0.
            hp = rest >= hp ? 0 : hp - rest;
        }

        /// <summary>
        /// 回復する (倒れていれば蘇生する)
        /// </summary>
        public void Healed(uint healed)
        {
            // Capped at the current MaxHp, which already includes buff and debuff changes; a unit
            // at 0 HP that heals a positive amount leaves the dead state.
            hp = CompatibleMath.Min(hp + healed, MaxHp);
        }

        public void IncrementHpBarrier(uint value)
        {
            hpBarrier.Add(value);
        }

        /// <summary>
        /// ターン終了時: 持続ダメージ・持続回復を与え、残りターンを減らし、切れたものを外す
        /// </summary>
        public void UpdateBuffsAndDebuffs(DamageInfo damageInfo, EnemyUnitParameter bossBody)
        {
            // Debuffs run before buffs, so a unit killed by bleed or poison gets no heal-over-time
            // that turn; each loop stops as soon as HP reaches 0.
            foreach (BuffAndDebuffParameter debuff in debuffs)
            {
                if (IsDead())
                {
                    break;
                }
                if (debuff.EffectType == Consts.EFFECT_TYPE_BLEED || debuff.EffectType == Consts.EFFECT_TYPE_POISON)
                {
                    Damaged(debuff.Arg1, true);
                    uint body = 0;
                    // Arg2 reaches the boss body only when one exists, this unit is not the body
                    // itself and Arg2 is positive; the body takes it through its own barrier.
                    if (bossBody != null && bossBody != this && debuff.Arg2 > 0)
                    {
                        body = debuff.Arg2;
                        bossBody.Damaged(body, true);
                    }
                    // The recorded body amount is 0 when nothing was passed on.
                    damageInfo.AddDotAndHot(localNpcId, debuff.EffectType, debuff.Arg1, body, IsPlayer());
                }
            }
            foreach (BuffAndDebuffParameter buff in buffs)
            {
                if (IsDead())
                {
                    break;
                }
                if (buff.EffectType == Consts.EFFECT_TYPE_HEAL_OVER_TIME)
                {
                    // Heal-over-time Arg1 is scaled by HealCorrection and truncated: Arg1 100
                    // under a total heal block of 30 heals 70, and that reduced amount is what
                    // gets recorded.
                    uint healed = CompatibleMath.Truncate(buff.Arg1 * HealCorrection);
                    Healed(healed);
                    damageInfo.AddDotAndHot(localNpcId, buff.EffectType, healed, 0, IsPlayer());
                }
            }
            // Counts drop only after all per-turn effects, so an effect with one turn left still
            // acts this turn before removal; this also runs for a unit that died this turn.
            CountDown(buffs);
            CountDown(debuffs);
            hpBarrier.TurnEnd();
            if (relapseResistanceManager != null)
            {
                relapseResistanceManager.TurnEnd();
            }
        }

        private static void CountDown(List<BuffAndDebuffParameter> list)
        {
            // シールドは使った回数で尽きる (EffectBase.ShieldContinue)
            foreach (BuffAndDebuffParameter p in list)
            {
                // Shields are skipped here, and only positive counts decrease, so a count never
                // wraps below zero.
                if (p.ActionCount > 0 && !EffectBase.IsShield(p.EffectType))
                {
                    p.ActionCount--;
                }
            }
            // Every entry at 0 is removed, including ones already at 0 on entry and shields: a
            // count of 1 drops to 0 and the entry goes.
            list.RemoveAll(p => p.ActionCount == 0);
        }

        #endregion

        public override string ToString()
        {
            return "[" + GetType().Name + ":" + localNpcId + ",hp=" + hp + "]";
        }
    }

    /// <summary>
    /// プレイヤーキャラクタのパラメータ
    /// </summary>
    public class PlayerUnitParameter : UnitParameter
    {
        /// <summary>
        /// localNpcIds of the units that guard this character; AddGuardian keeps them free of
        /// duplicates.
        /// </summary>
        private List<byte> guardians = new List<byte>();
        private SkillParameter guardSkillParameter;
        private bool guarding;

        /// <summary>
        /// キャラクタ (Consts.CLASS_CODE_*)
        /// </summary>
        public byte ClassCode;

        public PlayerUnitParameter(byte localNpcId, uint hp, AttributeInfo attribute, IList<BuffAndDebuffParameter> buffs, IList<BuffAndDebuffParameter> debuffs, RelapseResistanceManager relapseResistanceManager, uint defaultHpBarrier, byte classCode)
            : base(localNpcId, hp, attribute, buffs, debuffs, relapseResistanceManager, defaultHpBarrier)
        {
            ClassCode = classCode;
        }

        public override bool IsPlayer()
        {
            return true;
        }

        /// <summary>
        /// ガード技のパラメータ (ガード中でなければnull)
        /// </summary>
        public SkillParameter GuardSkillParameter { get { return guardSkillParameter; } }

        /// <summary>
        /// このキャラクタをかばう者
        /// </summary>
        public List<byte> Guardians { get { return guardians; } }

        /// <summary>
        /// ガードできる状態ならtrue
        /// </summary>
        public bool IsGuarding { get { return guarding && IsAlive(); } }

        /// <summary>
        /// Stores the skill and sets the flag; IsGuarding still reports false once this unit's HP
        /// is 0.
        /// </summary>
        public void EnableGuarding(SkillParameter skillParameter)
        {
            guardSkillParameter = skillParameter;
            guarding = true;
        }

        public void DisableGuarding()
        {
            guarding = false;
        }

        public void AddGuardian(byte localNpcId)
        {
            // An id already present is ignored, so repeated calls leave a single entry.
            if (!guardians.Contains(localNpcId))
            {
                guardians.Add(localNpcId);
            }
        }
    }

    /// <summary>
    /// 敵のパラメータ
    /// </summary>
    public class EnemyUnitParameter : UnitParameter
    {
        /// <summary>
        /// NPCタイプ (Consts.NPC_TYPE_*)
        /// </summary>
        public byte NpcType;

        /// <summary>
        /// 攻撃が届くレーン (Consts.LANE_*)
        /// </summary>
        public byte ReachLane;

        /// <summary>
        /// 武器カテゴリ毎のダメージ比率
        /// </summary>
        public DamageScale DamageScale;

        /// <summary>
        /// 部位へのダメージのうちボス本体に伝わる割合 (%)
        /// </summary>
        public ushort DamageSyncRatio;

        public EnemyUnitParameter(byte localNpcId, uint hp, AttributeInfo attribute, IList<BuffAndDebuffParameter> buffs, IList<BuffAndDebuffParameter> debuffs, RelapseResistanceManager relapseResistanceManager, uint defaultHpBarrier)
            : base(localNpcId, hp, attribute, buffs, debuffs, relapseResistanceManager, defaultHpBarrier)
        {
        }

        /// <summary>
        /// UnitParameterManager.BossBody finds the boss body by this test.
        /// </summary>
        public bool IsBossBody()
        {
            return NpcType == Consts.NPC_TYPE_BOSS_BODY;
        }

        public bool IsBossRegion()
        {
            // Both region types, with or without a spare, count as boss parts.
            return NpcType == Consts.NPC_TYPE_BOSS_REGION_NO_SPARE || NpcType == Consts.NPC_TYPE_BOSS_REGION_WITH_SPARE;
        }

        /// <summary>
        /// 武器カテゴリ(Consts.MARK_CATEGORY_*)に対するダメージ比率
        /// </summary>
        public eDAMAGESCALE MarkDamageScale(byte markCategory)
        {
            // With no scale data every weapon category gets NORMAL.
            if (DamageScale == null)
            {
                return eDAMAGESCALE.NORMAL;
            }
            // Each weapon group and its special variant share one ratio; other categories get
            // NORMAL.
            switch (markCategory)
            {
                case Consts.MARK_CATEGORY_SLASH:
                case Consts.MARK_CATEGORY_SLASH_SPECIAL:
                    return DamageScale.sword;
                case Consts.MARK_CATEGORY_SPEAR:
                case Consts.MARK_CATEGORY_SPEAR_SPECIAL:
                    return DamageScale.spear;
                case Consts.MARK_CATEGORY_SMASH:
                case Consts.MARK_CATEGORY_SMASH_SPECIAL:
                    return DamageScale.smash;
            }
            return eDAMAGESCALE.NORMAL;
        }
    }

    /// <summary>
    /// 武器カテゴリ毎のダメージ比率
    /// </summary>
    public class DamageScale
    {
        public eDAMAGESCALE sword;
        public eDAMAGESCALE smash;
        public eDAMAGESCALE spear;
    }
}
