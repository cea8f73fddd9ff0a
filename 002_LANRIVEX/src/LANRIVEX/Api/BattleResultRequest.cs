/*
 * Request body for battle/result: a win flag and the lesser, turn and knocked-out counts, which
 * stay 0 unless set.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultRequest
    {
        public BattleResultRequest()
        {
        }

        [SerializeInfo("win", false)]
        public bool Win { get; set; }

        [SerializeInfo("lesser_count", false)]
        public int LesserCount { get; set; }

        [SerializeInfo("turn_count", false)]
        public int TurnCount { get; set; }

        [SerializeInfo("knocked_out_count", false)]
        public int KnockedOutCount { get; set; }
    }
}
