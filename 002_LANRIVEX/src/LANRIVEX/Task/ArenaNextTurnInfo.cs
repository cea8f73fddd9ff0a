/*
 * Carries what the server sends for the next arena turn: the turn number and skill cost, the
 * skills that may be chosen per byte key by left or right slot, and the actions a tier change
 * caused.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;

namespace LANRIVEX.Task
{
    /// <summary>
    /// アリーナの次のターンの情報 (サーバから届く)
    /// </summary>
    public partial class ArenaNextTurnInfo
    {
        public byte NextTurn;
        public byte NextSkillCost;

        /// <summary>
        /// 次のターンに自分が選べるスキル
        /// </summary>
        public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> NextCommandInfo = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();

        /// <summary>
        /// ティア変更で起きた行動
        /// </summary>
        public ArenaDamageInfo tierCommands = new ArenaDamageInfo();

        public ArenaNextTurnInfo()
        {
        }
    }
}
