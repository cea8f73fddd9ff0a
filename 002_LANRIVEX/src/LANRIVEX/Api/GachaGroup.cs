using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// ガチャのグループ (タブひとつ分)
    /// </summary>
    [Serializable()]
    public class GachaGroup
    {
        [SerializeInfo(key: "gacha_type", optional: false)]
        public int GachaType { get; set; }

        [SerializeInfo(key: "order_number", optional: false)]
        public int OrderNumber { get; set; }

        [SerializeInfo(key: "focus_order", optional: false)]
        public int FocusOrder { get; set; }

        /// <summary>
        /// タブの画像名
        /// </summary>
        [SerializeInfo(key: "tab_code", optional: false)]
        public string TabCode { get; set; }

        /// <summary>
        /// バナーの画像名
        /// </summary>
        [SerializeInfo(key: "banner_code", optional: false)]
        public string BannerCode { get; set; }

        /// <summary>
        /// 開始日時 (unix time; absent for a group always in session)
        /// </summary>
        [SerializeInfo(key: "start_at", optional: true)]
        public int? StartAtNullable { get; set; }

        [SerializeInfo(key: "end_at", optional: true)]
        public int? EndAtNullable { get; set; }

        /// <summary>
        /// Not serialized; an absent time reads as 0.
        /// </summary>
        public int StartAt { get { return StartAtNullable ?? 0; } }

        public int EndAt { get { return EndAtNullable ?? 0; } }

        [SerializeInfo(key: "gachas", optional: false)]
        public List<GachaInfo> GachaInfo { get; set; }
    } // GachaGroup
} // NY.Api
