/*
 * Defines the area/info call and the shape of its reply. Deserialize reads the MessagePack reply
 * into AreaInfoResponse, and ApiResponse casts the stored Response back to that type. The reply
 * nests AreaInfoResponseData under the response key, which carries the user's AreaUserInfo
 * together with lists and in-progress records.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Reads the lobby's starting state at "area/info": the user's status, limited items, a battle
    /// or arena battle in progress, login bonuses and the unlocked features. It sends no body.
    /// </summary>
    public class ApiAreaInfo : ApiBase
    {
        public ApiAreaInfo()
        {
            Url = "area/info";
        }

        public override byte[] Serialize()
        {
            return null;
        }

        /// <summary>
        /// Replaces Response with a fresh AreaInfoResponse on each call. ApiBase.ReadResponse runs
        /// this before onSetParameter.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<AreaInfoResponse>(bytes);
        }

        public AreaInfoResponse ApiResponse
        {
            get
            {
                // Reads as null until Deserialize has run.
                return (AreaInfoResponse)Response;
            }
        }

        /// <summary>
        /// Left empty: every reply field comes from Deserialize, so the dictionary form of the body
        /// is not used.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    /// <summary>
    /// The user's status as area/info reports it.
    /// </summary>
    [Serializable]
    public class AreaUserInfo
    {
        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        [SerializeInfo("exp", false)]
        public int Exp { get; set; }

        [SerializeInfo("gold", false)]
        public int Gold { get; set; }

        [SerializeInfo("stones", false)]
        public Stones Stones { get; set; }

        [SerializeInfo("stamina", false)]
        public Stamina Stamina { get; set; }

        [SerializeInfo("leader_job_code", false)]
        public int LeaderJobCode { get; set; }

        /// <summary>
        /// 所持できる装備の数
        /// </summary>
        [SerializeInfo("item_limit_count", false)]
        public int ItemLimitCount { get; set; }

        [SerializeInfo("guild_id", false)]
        public int GuildId { get; set; }

        [SerializeInfo("arena_rate", false)]
        public int ArenaRate { get; set; }

        [SerializeInfo("arena_rank", false)]
        public int ArenaRank { get; set; }

        /// <summary>
        /// アリーナの順位（TOP100 の外なら null）
        /// </summary>
        [SerializeInfo("arena_ranking", false)]
        public int? ArenaRankingNullable { get; set; }

        /// <summary>
        /// Outside the top 100 the server sends null, and this reads 0.
        /// </summary>
        public int ArenaRanking { get { return ArenaRankingNullable ?? 0; } }
    }

    /// <summary>
    /// Sits under the response key of AreaInfoResponse. BattleInProgress and ArenaInProgress hold
    /// the battle and the arena queue that are still in progress when the lobby loads.
    /// </summary>
    [Serializable]
    public class AreaInfoResponseData
    {
        [SerializeInfo("user_info", false)]
        public AreaUserInfo UserInfo { get; set; }

        [SerializeInfo("limited_items", false)]
        public List<LimitedItem> LimitedItems { get; set; }

        [SerializeInfo("battle_in_progress", false)]
        public BattleStartBoss BattleInProgress { get; set; }

        [SerializeInfo("arena_in_progress", false)]
        public QueueInfo ArenaInProgress { get; set; }

        [SerializeInfo("login_bonus_receipts", false)]
        public List<LoginBonusReceipt> LoginBonusReceipts { get; set; }

        [SerializeInfo("features", false)]
        public List<Feature> Features { get; set; }
    }

    /// <summary>
    /// Adds the response body to the error code and notifications that every reply carries through
    /// ApiResponseBase.
    /// </summary>
    [Serializable]
    public class AreaInfoResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public AreaInfoResponseData Value { get; set; }
    }
}
