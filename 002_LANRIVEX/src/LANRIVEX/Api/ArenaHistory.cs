/*
 * Holds one arena season's result for the player as read from the server. Its Win accessor turns a
 * missing win count into 0.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナ一開催分の成績。参加していない開催は IsAssisted が false。
    /// </summary>
    [Serializable()]
    public class ArenaHistory
    {
        /// <summary>
        /// 開催の通し番号
        /// </summary>
        [SerializeInfo("order_number", false)]
        public int OrderNumber { get; set; }

        [SerializeInfo("is_assisted", false)]
        public bool IsAssisted { get; set; }

        [SerializeInfo("rank", false)]
        public int Rank { get; set; }

        [SerializeInfo("ranking", false)]
        public int Ranking { get; set; }

        [SerializeInfo("rate", false)]
        public int Rate { get; set; }

        [SerializeInfo("win", false)]
        public int? WinNullable { get; set; }

        /// <summary>
        /// A missing win count reads as 0, so no caller needs a null check.
        /// </summary>
        public int Win { get { return this.WinNullable ?? 0; } }

        /// <summary>
        /// WinningRate comes from the server rather than being derived from Win and this count.
        /// </summary>
        [SerializeInfo("total_battle_count", false)]
        public int TotalBattleCount { get; set; }

        /// <summary>
        /// 勝率(%)。対戦が無ければnull。
        /// </summary>
        [SerializeInfo("winning_rate", false)]
        public int? WinningRate { get; set; }
    }
}
