/*
 * Carries what the arena needs for its next turn. The room-entry constructor fills only
 * tierCommands. The push constructor also sets the turn number, the skill cost, both teams' states
 * and the commands.
 */
using System.Collections.Generic;
using LANRIVEX.Protocol;

namespace LANRIVEX.Task
{
    public partial class ArenaNextTurnInfo
    {
        /// <summary>
        /// チーム毎の次のターンの状態
        /// </summary>
        public Dictionary<eTEAM, ProtocolTeamNextTurn> NextTeamInfo = new Dictionary<eTEAM, ProtocolTeamNextTurn>();

        /// <summary>
        /// 入室の時: ティア変更の行動だけ
        /// </summary>
        public ArenaNextTurnInfo(ProtocolDamageInfoArena tierDamage)
        {
            // NextTeamInfo stays empty here, and none of the turn values are set.
            tierCommands = new ArenaDamageInfo(tierDamage, true);
        }

        public ArenaNextTurnInfo(ProtocolArenaPushNextTurn protocol)
        {
            NextTurn = (byte)protocol.nextTurn;
            NextSkillCost = protocol.nextSkillCost;
            NextTeamInfo.Add(eTEAM.A, protocol.teamA);
            NextTeamInfo.Add(eTEAM.B, protocol.teamB);
            NextCommandInfo = JoinRoomInfo.CreateSkills(protocol.commandInfo);
            tierCommands = new ArenaDamageInfo(protocol.damageInfo, true);
        }
    }
}
