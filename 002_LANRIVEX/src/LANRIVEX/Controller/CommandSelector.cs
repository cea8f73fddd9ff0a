/*
 * Chooses one skill button for auto battle by running the offered buttons through a fixed chain of
 * filters, each keyed on the type of the skill's first effect. Select stops at the first filter
 * that yields a button. Strongest breaks ties by first-effect power. BestMark ranks damage skills
 * by the mark order stored for the targeted enemy. Mark orders must be registered before Select
 * for that rule to apply; otherwise damage skills are ranked by power alone.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// オートで押すスキルボタンを選ぶ。
    /// 1. 残りHPの割合が LOW_HP_RATIO 未満の仲間がいれば回復のスキル
    /// 2. ボスが溜め技を撃つターンならガードかシールドのスキル
    /// 3. 狙っている部位が反撃してくるなら直接ダメージ以外のスキル
    /// 4. それ以外は直接ダメージのスキル。狙いに効く印(登録した優先順)のもの、同じなら威力の大きいもの
    /// 当てはまるスキルがなければ次の規則へ進み、最後は押せる最初のボタン
    /// </summary>
    public class CommandSelector
    {
        /// <summary>
        /// The test is strict: a member at exactly 0.3 does not trigger the heal rule, but one at
        /// 0.29 does.
        /// </summary>
        private const double LOW_HP_RATIO = 0.3;

        /// <summary>
        /// Keyed by the enemy's local NPC ID. Registering the same ID again replaces its list, and
        /// the list object is stored as given, so later changes to it change the ranking.
        /// </summary>
        private Dictionary<byte, LinkedList<eMARKCATEGORY>> m_markPriorities = new Dictionary<byte, LinkedList<eMARKCATEGORY>>();

        /// <summary>
        /// 敵に効く印の順 (先頭が一番効く)
        /// </summary>
        public void RegisterEnemyMarkCategoryPriority(byte localNpcID, LinkedList<eMARKCATEGORY> priorities)
        {
            m_markPriorities[localNpcID] = priorities;
        }

        /// <summary>
        /// Returns null only for an empty list. Otherwise a button is always returned, falling back
        /// to buttons[0] when every rule finds nothing.
        /// </summary>
        public CommandInputController.CommandButtonInfo Select(CommandSelectorArgs args, List<CommandInputController.CommandButtonInfo> buttons)
        {
            if (buttons.Count == 0)
            {
                return null;
            }

            bool lowHp = false;
            // One party member under the threshold is enough. An empty HpRatios skips the heal
            // rule.
            foreach (double ratio in args.HpRatios.Values)
            {
                if (ratio < LOW_HP_RATIO)
                {
                    lowHp = true;
                }
            }
            CommandInputController.CommandButtonInfo choice = null;
            if (lowHp)
            {
                choice = Strongest(buttons.FindAll(b => IsHeal(Effect(b))));
            }
            if (choice == null && args.IsChargeAttackTurn)
            {
                choice = Strongest(buttons.FindAll(b => IsGuard(Effect(b))));
            }
            if (choice == null && args.IsTargetCounterRegion)
            {
                // Accepts any first-effect type except the two damage types in IsDamage, so heal
                // and guard skills qualify here as well.
                choice = Strongest(buttons.FindAll(b => !IsDamage(Effect(b))));
            }
            if (choice == null)
            {
                // If no damage button exists, BestMark returns null and the result falls back to
                // buttons[0].
                choice = BestMark(buttons.FindAll(b => IsDamage(Effect(b))), args.TargetLocalNpcId);
            }
            return choice ?? buttons[0];
        }

        /// <summary>
        /// Each skill is classified by its first effect entry only, so every skill needs at least
        /// one effect_param.
        /// </summary>
        private static eEFFECTTYPE Effect(CommandInputController.CommandButtonInfo button)
        {
            return button.SetSkill.skillParam.effect_param[0].effect_type;
        }

        private static bool IsDamage(eEFFECTTYPE effect)
        {
            return effect == eEFFECTTYPE.DIRECT_DAMAGE || effect == eEFFECTTYPE.TWIN_SWORD;
        }

        private static bool IsHeal(eEFFECTTYPE effect)
        {
            return effect == eEFFECTTYPE.DIRECT_HEAL || effect == eEFFECTTYPE.HEAL_OVER_TIME;
        }

        private static bool IsGuard(eEFFECTTYPE effect)
        {
            // The range test relies on the shield types lying contiguously in eEFFECTTYPE between
            // SHIELD_PERFECT and SHIELD_STUN.
            return effect == eEFFECTTYPE.GUARD || effect == eEFFECTTYPE.RAIDGUARD || (effect >= eEFFECTTYPE.SHIELD_PERFECT && effect <= eEFFECTTYPE.SHIELD_STUN);
        }

        /// <summary>
        /// Returns null for an empty list. On equal power the earlier button wins, because the
        /// comparison is strict.
        /// </summary>
        private static CommandInputController.CommandButtonInfo Strongest(List<CommandInputController.CommandButtonInfo> buttons)
        {
            CommandInputController.CommandButtonInfo best = null;
            foreach (CommandInputController.CommandButtonInfo button in buttons)
            {
                if (best == null || button.SetSkill.skillParam.effect_param[0].power > best.SetSkill.skillParam.effect_param[0].power)
                {
                    best = button;
                }
            }
            return best;
        }

        /// <summary>
        /// A lower rank wins, and equal ranks fall back to higher power. Example: with marks
        /// registered as first then second, a first-mark skill of power 10 beats a second-mark
        /// skill of power 50 (rank 0 against 1).
        /// </summary>
        private CommandInputController.CommandButtonInfo BestMark(List<CommandInputController.CommandButtonInfo> buttons, byte target)
        {
            LinkedList<eMARKCATEGORY> priorities;
            if (!m_markPriorities.TryGetValue(target, out priorities))
            {
                return Strongest(buttons);
            }
            CommandInputController.CommandButtonInfo best = null;
            int bestRank = int.MaxValue;
            foreach (CommandInputController.CommandButtonInfo button in buttons)
            {
                int rank = Rank(priorities, button.SetSkill.skillParam.SameMark);
                if (best == null || rank < bestRank || (rank == bestRank && button.SetSkill.skillParam.effect_param[0].power > best.SetSkill.skillParam.effect_param[0].power))
                {
                    best = button;
                    bestRank = rank;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns the mark's position in the list. A mark not in the list gets the list length, so
        /// all unlisted marks tie at the lowest priority.
        /// </summary>
        private static int Rank(LinkedList<eMARKCATEGORY> priorities, eMARKCATEGORY mark)
        {
            int rank = 0;
            foreach (eMARKCATEGORY priority in priorities)
            {
                if (priority == mark)
                {
                    return rank;
                }
                rank++;
            }
            return rank;
        }
    }
}
