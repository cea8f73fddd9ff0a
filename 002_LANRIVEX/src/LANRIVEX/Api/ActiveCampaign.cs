/*
 * Holds one running campaign as the server sends it. Each property is filled from the key named in
 * its SerializeInfo attribute, and the class has no logic of its own.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 開催中のキャンペーン。
    /// </summary>
    [Serializable()]
    public class ActiveCampaign
    {
        [SerializeInfo("id", false)]
        public int Id { get; set; }

        [SerializeInfo("type", false)]
        public int Type { get; set; }

        [SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        [SerializeInfo("end_at", false)]
        public int EndAt { get; set; }

        [SerializeInfo("day_of_weeks", false)]
        public List<int> DayOfWeeks { get; set; }

        /// <summary>
        /// The three rate fields and the target list are nullable, so a campaign may leave any of
        /// them out and callers must check before use.
        /// </summary>
        [SerializeInfo("effect_rate", false)]
        public int? EffectRateNullable { get; set; }

        [SerializeInfo("rate_numerator", false)]
        public int? RateNumeratorNullable { get; set; }

        [SerializeInfo("rate_denominator", false)]
        public int? RateDenominatorNullable { get; set; }

        [SerializeInfo("target_ids", false)]
        public List<int> TargetIdsNullable { get; set; }
    }
}
