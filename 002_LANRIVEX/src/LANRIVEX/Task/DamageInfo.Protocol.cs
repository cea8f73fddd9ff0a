/*
 * Adds a DamageInfo constructor for the turn-end notification. It converts the protocol skills
 * into PlayerSkill objects and hands them to the dictionary-based constructor.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    public partial class DamageInfo
    {
        /// <summary>
        /// ターン終了の通知から作る (選ばれたスキルは通信の形で届く)
        /// </summary>
        public DamageInfo(IDictionary obj, Dictionary<byte, ProtocolSkill> selectedCommands, eTARGETPATTERN targetPattern)
            : this(obj, ToPlayerSkills(selectedCommands))
        {
        }

        private static Dictionary<byte, PlayerSkill> ToPlayerSkills(Dictionary<byte, ProtocolSkill> selectedCommands)
        {
            Dictionary<byte, PlayerSkill> skills = new Dictionary<byte, PlayerSkill>();
            // selectedCommands must not be null, unlike the chained constructor's parameter. Each
            // entry keeps its key and gets a new PlayerSkill built from skill, item, item level,
            // evolution stage and skill level.
            foreach (KeyValuePair<byte, ProtocolSkill> command in selectedCommands)
            {
                ProtocolSkill skill = command.Value;
                skills.Add(command.Key, new PlayerSkill(skill.masterSkillId, skill.masterItemId, skill.itemLevel, skill.evolutionStage, skill.skillLevel));
            }
            return skills;
        }
    }
}
