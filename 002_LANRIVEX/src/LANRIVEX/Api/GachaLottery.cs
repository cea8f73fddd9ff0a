/*
 * Pairs a byte filter type with a list of RarityWeight entries; GachaInfo.Lotteries holds these
 * for one draw option, in the order they were sent.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ガチャの抽選 (Constants.GACHA_LOTTERY_TYPE_* とレアリティ重み)
    /// </summary>
    [Serializable()]
    public class GachaLottery
    {
        [SerializeInfo(key: "filter_type", optional: false)]
        public byte FilterType { get; set; }

        [SerializeInfo(key: "rarity_weights", optional: false)]
        public List<RarityWeight> RarityWeights { get; set; }
    } // GachaLottery
} // NY.Api
