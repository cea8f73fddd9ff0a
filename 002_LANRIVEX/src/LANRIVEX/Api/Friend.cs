/*
 * Carries the summary of another user as it appears in lists: friend code, name, level, total
 * power, arena rank, login and request times, and the face of the leader character.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// フレンド一覧や検索結果などに並ぶ他のユーザー。
    /// </summary>
    [Serializable()]
    public class Friend
    {
        /// <summary>
        /// The same kind of string as the owner_friend_code keys in Guild, GuildSummary, Room and
        /// QueueInfo, so owners can be matched against members by it.
        /// </summary>
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        [SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }

        [SerializeInfo("arena_rank", false)]
        public int ArenaRank { get; set; }

        /// <summary>
        /// 最終ログイン日時(unix time)
        /// </summary>
        [SerializeInfo("latest_logged_in_at", false)]
        public int LatestLoggedInAt { get; set; }

        /// <summary>
        /// フレンド申請を受けた日時(unix time)。受けた申請の一覧でだけ入る。
        /// </summary>
        [SerializeInfo("received_at", false)]
        public int ReceivedAt { get; set; }

        [SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }
    }
}
