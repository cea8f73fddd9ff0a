using System;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ガチャの排出アイテム
    /// </summary>
    [Serializable()]
    public class GachaItem
    {
        [SerializeInfo(key: "master_item_id", optional: false)]
        public int MasterItemId { get; set; }

        /// <summary>
        /// ピックアップの順番 (0 はピックアップ無し)
        /// </summary>
        [SerializeInfo(key: "pickup_order", optional: false)]
        public int PickupOrder { get; set; }

        /// <summary>
        /// 職業 (absent for items of every class)
        /// </summary>
        [SerializeInfo(key: "job_code", optional: true)]
        public int? JobCodeNullable { get; set; }

        /// <summary>
        /// Not serialized; an absent job code reads as 0.
        /// </summary>
        public int JobCode { get { return JobCodeNullable ?? 0; } }
    } // GachaItem
} // NY.Api
