/*
 * Runs one effect of a skill. Execute first selects targets, then builds the effect object that
 * matches the skill's effect type and runs it on those targets. Targets either come from the main
 * effect's list passed in, or are built from the caster's or the opposing side. They are narrowed
 * by target type and lane, then by sub-type, then capped at the hit count with a random pick. The
 * Is*Occurred properties read the effect's outcome; before Execute, or when no effect type
 * matched, they are false.
 */
using System.Collections.Generic;

namespace Damage
{
    /// <summary>
    /// 技の効果1つ分の計算。対象を選び、エフェクトタイプに応じた効果を実行する
    /// </summary>
    class DamageCalcPerEffect
    {
        /// <summary>
        /// Supplies the caster, the unit manager, the chosen target id and the lane read by target
        /// selection, and is passed on to the effect.
        /// </summary>
        private DamageCalcArgs args;
        private SkillParameter skillParameter;
        private GuardManager guardManager;
        /// <summary>
        /// The main effect's targets; null for the main effect itself, which makes selection build
        /// its own list.
        /// </summary>
        private IList<UnitParameter> priorTargets;
        /// <summary>
        /// Starts empty, so Targets is never null before Execute; Execute replaces it with a new
        /// list.
        /// </summary>
        private IList<UnitParameter> targets = new List<UnitParameter>();
        /// <summary>
        /// Null until Execute, and stays null when no effect type matches.
        /// </summary>
        private EffectBase effect;

        /// <param name="priorTargets">メイン効果の対象 (メイン効果ではnull)</param>
        public DamageCalcPerEffect(DamageCalcArgs args, SkillParameter skillParameter, GuardManager guardManager, IList<UnitParameter> priorTargets)
        {
            this.args = args;
            this.skillParameter = skillParameter;
            this.guardManager = guardManager;
            this.priorTargets = priorTargets;
        }

        /// <summary>
        /// 選ばれた対象
        /// </summary>
        public IList<UnitParameter> Targets { get { return targets; } }

        public SkillParameter SkillParameter { get { return skillParameter; } }
        public bool IsHitOccurred { get { return effect != null && effect.HitOccurred; } }
        public bool IsCriticalOccurred { get { return effect != null && effect.CriticalOccurred; } }
        public bool IsDeadOccurred { get { return effect != null && effect.DeadOccurred; } }

        public void Execute()
        {
            // Targets must be chosen before the effect is built, because each effect constructor
            // receives this list.
            targets = SelectTargets();
            effect = CreateEffect();
            // An unrecognised effect type does nothing, but the selected targets are still kept
            // for Targets.
            if (effect == null)
            {
                return;
            }
            effect.Execute();
        }

        private EffectBase CreateEffect()
        {
            // Checks run in order and the first match wins, so the direct-damage test comes before
            // the type ranges. The ranges rely on the numeric order of the Consts effect types.
            byte type = skillParameter.EffectType;
            if (skillParameter.IsDirectDamage())
            {
                return new EffectDirectDamage(args, skillParameter, guardManager, targets);
            }
            // Shields and the whole run of stat-up types from MAX_HP_UP to DARK_UP share one
            // effect class.
            if (EffectBase.IsShield(type) || (type >= Consts.EFFECT_TYPE_MAX_HP_UP && type <= Consts.EFFECT_TYPE_DARK_UP))
            {
                return new EffectShield(args, skillParameter, guardManager, targets);
            }
            // Stat-down types and the run from TAUNT_ON to STUN_ON share the debuff class with
            // BLOCK_HEAL and WEAKNESS_DOWN below.
            if ((type >= Consts.EFFECT_TYPE_MAX_HP_DOWN && type <= Consts.EFFECT_TYPE_DARK_DOWN) || (type >= Consts.EFFECT_TYPE_TAUNT_ON && type <= Consts.EFFECT_TYPE_STUN_ON))
            {
                return new EffectStatusDebuff(args, skillParameter, guardManager, targets);
            }
            switch (type)
            {
                case Consts.EFFECT_TYPE_BLEED:
                case Consts.EFFECT_TYPE_POISON:
                    return new EffectPoison(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_DIRECT_HEAL:
                    return new EffectDirectHeal(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_HEAL_OVER_TIME:
                    return new EffectHealOverTime(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_REBIRTH:
                    return new EffectRebirth(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_DOT_OFF:
                case Consts.EFFECT_TYPE_ABNORMAL_OFF:
                case Consts.EFFECT_TYPE_STATUS_DEBUFF_OFF:
                case Consts.EFFECT_TYPE_ELEMENT_DEBUFF_OFF:
                case Consts.EFFECT_TYPE_ALL_DEBUFF_OFF:
                    return new EffectDebuffOff(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_VAPORIZE:
                    return new EffectVaporize(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_TIREDNESS:
                    return new EffectTiredness(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_TIREDNESS_OF_TIME:
                    return new EffectTirednessOfTime(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_PARTY_GUARD:
                case Consts.EFFECT_TYPE_RAID_GUARD:
                    return new EffectGuard(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_BLOCK_HEAL:
                case Consts.EFFECT_TYPE_WEAKNESS_DOWN:
                    return new EffectStatusDebuff(args, skillParameter, guardManager, targets);
                case Consts.EFFECT_TYPE_HP_BARRIER:
                    return new EffectHpBarrier(args, skillParameter, guardManager, targets);
            }
            return null;
        }

        #region 対象選択

        /// <summary>
        /// 対象の種類で候補を集め、サブタイプで絞り、最大数まで選ぶ
        /// </summary>
        private IList<UnitParameter> SelectTargets()
        {
            // A sub effect with no target type, or one told to reuse the main targets, takes a
            // copy of the main list, so a change to one list does not reach the other. No sub-type
            // filter or hit cap applies in that case.
            if (priorTargets != null && (skillParameter.TargetType == Consts.TARGET_TYPE_NONE || skillParameter.TargetSubType == Consts.TARGET_SUB_TYPE_SAME_MAIN_TARGETS))
            {
                return new List<UnitParameter>(priorTargets);
            }

            List<UnitParameter> candidates = Candidates();
            // A sub-type not listed here leaves the candidates unfiltered.
            switch (skillParameter.TargetSubType)
            {
                case Consts.TARGET_SUB_TYPE_SELF:
                    // Self ignores the candidate list, so the caster is targeted even when it lies
                    // outside the target type's side or lane.
                    candidates = new List<UnitParameter> { args.caster };
                    break;
                case Consts.TARGET_SUB_TYPE_KNIGHT:
                    // Class sub-types keep only player units of that class, so enemies are always
                    // dropped.
                    candidates = candidates.FindAll(u => u is PlayerUnitParameter && ((PlayerUnitParameter)u).ClassCode == Consts.CLASS_CODE_KNIGHT);
                    break;
                case Consts.TARGET_SUB_TYPE_HEALER:
                    candidates = candidates.FindAll(u => u is PlayerUnitParameter && ((PlayerUnitParameter)u).ClassCode == Consts.CLASS_CODE_HEALER);
                    break;
                case Consts.TARGET_SUB_TYPE_HUNTER:
                    candidates = candidates.FindAll(u => u is PlayerUnitParameter && ((PlayerUnitParameter)u).ClassCode == Consts.CLASS_CODE_HUNTER);
                    break;
                case Consts.TARGET_SUB_TYPE_HP_RATIO_MIN:
                    // Only living units count. They are sorted by HP over max HP, lowest first,
                    // and cut to the first one, so 30/100 (0.3) wins over 50/80 (0.625). List.Sort
                    // is not stable, so which of two equal ratios is kept is not fixed.
                    candidates = candidates.FindAll(u => u.IsAlive());
                    candidates.Sort((a, b) => ((double)a.Hp / a.MaxHp).CompareTo((double)b.Hp / b.MaxHp));
                    if (candidates.Count > 1)
                    {
                        candidates.RemoveRange(1, candidates.Count - 1);
                    }
                    break;
                case Consts.TARGET_SUB_TYPE_DEAD:
                    candidates = candidates.FindAll(u => u.IsDead());
                    break;
                case Consts.TARGET_SUB_TYPE_BOSS:
                    candidates = candidates.FindAll(u => u is EnemyUnitParameter && ((EnemyUnitParameter)u).IsBossBody());
                    break;
                case Consts.TARGET_SUB_TYPE_ZAKO:
                    candidates = candidates.FindAll(u => u is EnemyUnitParameter && ((EnemyUnitParameter)u).NpcType == Consts.NPC_TYPE_LESSER_BODY);
                    break;
                case Consts.TARGET_SUB_TYPE_STUN:
                    candidates = candidates.FindAll(u => u.HasDebuff(Consts.EFFECT_TYPE_STUN_ON));
                    break;
            }

            // Zero or less means no cap. A single-unit target type caps at one, whatever MaxHit
            // says.
            int max = skillParameter.MaxHit;
            if (skillParameter.TargetType == Consts.TARGET_TYPE_UNIT)
            {
                max = 1;
            }
            // When all candidates fit, they are returned in their current order, dead ones
            // included.
            if (max <= 0 || candidates.Count <= max)
            {
                return candidates;
            }

            // 生きている者から無作為に選ぶ
            List<UnitParameter> pool = candidates.FindAll(u => u.IsAlive());
            // Dead units are drawn only when none is alive. With 3 alive out of 5 and a max of 4,
            // the pool is the 3 living units, so the result has 3.
            if (pool.Count == 0)
            {
                pool = candidates;
            }
            List<UnitParameter> result = new List<UnitParameter>();
            while (result.Count < max && pool.Count > 0)
            {
                // rand() is below 1, so the index falls in 0..Count-1. Each drawn unit is removed,
                // so none is picked twice. Every draw advances the shared random source, so the
                // number of draws changes later random results in the turn.
                int index = (int)(CompatibleRandom.rand() * pool.Count);
                result.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// 対象の種類による候補
        /// </summary>
        private List<UnitParameter> Candidates()
        {
            // Sides are relative to the caster: a player's friends are players, and an enemy's
            // friends are enemies.
            bool casterIsPlayer = args.caster.IsPlayer();
            List<UnitParameter> friends = casterIsPlayer ? Players() : Enemies();
            List<UnitParameter> opponents = casterIsPlayer ? Enemies() : Players();

            switch (skillParameter.TargetType)
            {
                case Consts.TARGET_TYPE_FRIEND_PARTY:
                    // A player caster's party is the players in its own lane; an enemy caster's
                    // party is every enemy.
                    if (casterIsPlayer)
                    {
                        byte lane = PlayerLane(args.caster.LocalNpcId);
                        return friends.FindAll(u => PlayerLane(u.LocalNpcId) == lane);
                    }
                    return friends;
                case Consts.TARGET_TYPE_FRIEND_RAID:
                    return friends;
                case Consts.TARGET_TYPE_ENEMY_RAID:
                    return opponents;
                case Consts.TARGET_TYPE_UNIT:
                    // A chosen target counts only if it is on the other side. Otherwise selection
                    // falls back to the same candidates as the enemy-party type.
                    UnitParameter target = args.unitManager.Get(args.targetLocalNpcId);
                    if (target != null && target.IsPlayer() != casterIsPlayer)
                    {
                        return new List<UnitParameter> { target };
                    }
                    // An enemy caster is limited to the players in args.lane; a player caster gets
                    // every enemy.
                    return casterIsPlayer ? opponents : InLanes(opponents, args.lane);
                case Consts.TARGET_TYPE_ENEMY_PARTY:
                    return casterIsPlayer ? opponents : InLanes(opponents, args.lane);
                // Fixed-lane types name lanes directly. InLanes keeps every enemy, so these types
                // only narrow the targets when the opponents are players.
                case (byte)LANRIVEX.Tables.eTARGETTYPE.ENEMY_CENTER_LEFT:
                    return InLanes(opponents, Consts.LANE_CENTER_LEFT);
                case (byte)LANRIVEX.Tables.eTARGETTYPE.ENEMY_CENTER_RIGHT:
                    return InLanes(opponents, Consts.LANE_CENTER_RIGHT);
                case (byte)LANRIVEX.Tables.eTARGETTYPE.ENEMY_LEFT_RIGHT:
                    return InLanes(opponents, Consts.LANE_LEFT_RIGHT);
                case (byte)LANRIVEX.Tables.eTARGETTYPE.ENEMY_LEFT:
                    return InLanes(opponents, Consts.LANE_LEFT);
                case (byte)LANRIVEX.Tables.eTARGETTYPE.ENEMY_RIGHT:
                    return InLanes(opponents, Consts.LANE_RIGHT);
            }
            // Unknown target types give no candidates, so only the SELF sub-type can still produce
            // a target.
            return new List<UnitParameter>();
        }

        private List<UnitParameter> Players()
        {
            // ConvertAll makes a new list, so later filtering and sorting leave the unit manager's
            // own lists unchanged.
            return args.unitManager.Players.ConvertAll(p => (UnitParameter)p);
        }

        private List<UnitParameter> Enemies()
        {
            return args.unitManager.Enemies.ConvertAll(e => (UnitParameter)e);
        }

        /// <summary>
        /// プレイヤーのレーン: ローカルNPCID 1～3は中央、4～6は左、7～9は右
        /// </summary>
        public static byte PlayerLane(byte localNpcId)
        {
            // Integer division groups ids in blocks of the per-lane count above the minimum,
            // offset from LANE_CENTER. With a minimum of 1 and 3 per lane, id 5 gives (5-1)/3 = 1,
            // one lane past center.
            return (byte)((localNpcId - Consts.LOCAL_NPC_ID_PLAYER_MIN) / Consts.LOCAL_NPC_ID_PLAYER_MAX_PER_LANE + Consts.LANE_CENTER);
        }

        /// <summary>
        /// 指定レーン(Consts.LANE_*)にいるプレイヤー。敵は全員が対象
        /// </summary>
        private static List<UnitParameter> InLanes(List<UnitParameter> units, byte lane)
        {
            // Non-players always pass; a player passes when its lane lies in the requested lane or
            // lane pair.
            return units.FindAll(u => !u.IsPlayer() || IsInLane(PlayerLane(u.LocalNpcId), lane));
        }

        private static bool IsInLane(byte unitLane, byte lane)
        {
            // NONE and WHOLE match every lane, and the pair values match either of their two
            // lanes. Any other value must equal the unit's lane exactly.
            switch (lane)
            {
                case Consts.LANE_NONE:
                case Consts.LANE_WHOLE:
                    return true;
                case Consts.LANE_CENTER_LEFT:
                    return unitLane == Consts.LANE_CENTER || unitLane == Consts.LANE_LEFT;
                case Consts.LANE_CENTER_RIGHT:
                    return unitLane == Consts.LANE_CENTER || unitLane == Consts.LANE_RIGHT;
                case Consts.LANE_LEFT_RIGHT:
                    return unitLane == Consts.LANE_LEFT || unitLane == Consts.LANE_RIGHT;
            }
            return unitLane == lane;
        }

        #endregion
    }
}
