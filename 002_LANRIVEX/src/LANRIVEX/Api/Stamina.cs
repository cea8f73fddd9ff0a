/*
 * A plain pair of ints read from value and updated_at; Reward carries one of these after a stage
 * clear.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// スタミナの値と、最後に更新された時刻(unix time)。
    /// </summary>
    [Serializable()]
    public class Stamina
    {
        [SerializeInfo("value", false)]
        public int Value { get; set; }

        [SerializeInfo("updated_at", false)]
        public int UpdatedAt { get; set; }
    }
}
