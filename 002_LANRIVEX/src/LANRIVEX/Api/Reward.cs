/*
 * Carries what a stage clear gives: owned items, stacked items and jewels in the same types used
 * elsewhere, a breaking reward, the new level and experience, and the stamina state.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ステージクリアの報酬。各リストは該当が無ければnull。
    /// </summary>
    [Serializable()]
    public class Reward
    {
        [SerializeInfo("items", false)]
        public List<Item> Items { get; set; }

        [SerializeInfo("stacked_items", false)]
        public List<StackedItem> StackedItems { get; set; }

        [SerializeInfo("jewels", false)]
        public List<Jewel> Jewels { get; set; }

        [SerializeInfo("breaking_reward", false)]
        public BreakingReward BreakingReward { get; set; }

        [SerializeInfo("level_and_exp", false)]
        public LevelAndExp LevelAndExp { get; set; }

        /// <summary>
        /// The full Stamina after the clear, both its value and its update time.
        /// </summary>
        [SerializeInfo("stamina", false)]
        public Stamina Stamina { get; set; }
    }
}
