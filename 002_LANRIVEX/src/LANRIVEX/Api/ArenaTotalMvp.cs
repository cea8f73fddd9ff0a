/*
 * Carries the running totals of arena MVP awards as one int counter per category: crush, guard,
 * damage and recovery, each read from the key of the same name.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナで獲得したMVPの累計。
    /// </summary>
    [Serializable()]
    public class ArenaTotalMvp
    {
        [SerializeInfo("crush", false)]
        public int Crush { get; set; }

        [SerializeInfo("guard", false)]
        public int Guard { get; set; }

        [SerializeInfo("damage", false)]
        public int Damage { get; set; }

        [SerializeInfo("recovery", false)]
        public int Recovery { get; set; }
    }
}
