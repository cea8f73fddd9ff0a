/*
 * Carries one participant of a battle room: friend code, name, level, total power, ready and sync
 * flags, and the leader character's face.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// バトルルームの参加者。
    /// </summary>
    [Serializable()]
    public class RoomMember
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        [SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }

        /// <summary>
        /// Ready and Sync are separate flags from the server; nothing here derives one from the
        /// other.
        /// </summary>
        [SerializeInfo("ready", false)]
        public bool Ready { get; set; }

        /// <summary>
        /// 戦力が他のメンバーに同期済みか
        /// </summary>
        [SerializeInfo("sync", false)]
        public bool Sync { get; set; }

        [SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }
    }
}
