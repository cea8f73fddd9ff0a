/*
 * Describes a battle start as a serializable record keyed by snake_case names: room id, room code,
 * room expiry, stage, boss flag, nested UserBattleInfo and an auto lock-in value. EqualsValue
 * walks the fields and stops at the first difference. The nested comparer wraps that test and
 * hashes on the room id alone.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class BattleStartInfo
    {
        [Belterio.Serialization.SerializeInfo("room_id")]
        public int RoomId { get; set; }

        /// <summary>
        /// Holds the raw deserialized code, which may be null. Anything reading RoomCode gets
        /// string.Empty in its place.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("room_code")]
        public string RoomCodeNullable { get; set; }

        /// <summary>
        /// Equality goes through this property, so a null code and an empty code compare as equal.
        /// </summary>
        public string RoomCode => RoomCodeNullable ?? string.Empty;


        [Belterio.Serialization.SerializeInfo("room_expires_at")]
        public int RoomExpiresAt { get; set; }

        [Belterio.Serialization.SerializeInfo("master_stage_id")]
        public int MasterStageId { get; set; }

        [Belterio.Serialization.SerializeInfo("boss")]
        public bool Boss { get; set; }

        [Belterio.Serialization.SerializeInfo("user_battle_info")]
        public UserBattleInfo UserBattleInfo { get; set; }

        [Belterio.Serialization.SerializeInfo("auto_lock_in_at")]
        public int AutoLockInAt { get; set; }

        /// <summary>
        /// Compares RoomCode rather than the nullable backing value and returns false at the first
        /// mismatch. AutoLockInAt is checked last, after the nested info. The argument must be
        /// non-null.
        /// </summary>
        public bool EqualsValue( BattleStartInfo battleStartInfo )
        {
            if ( RoomId != battleStartInfo.RoomId )
            {
                return false;
            }
            if ( RoomCode != battleStartInfo.RoomCode )
            {
                return false;
            }
            if ( RoomExpiresAt != battleStartInfo.RoomExpiresAt )
            {
                return false;
            }
            if ( MasterStageId != battleStartInfo.MasterStageId )
            {
                return false;
            }
            if ( Boss != battleStartInfo.Boss )
            {
                return false;
            }
            if ( UserBattleInfo == null )
            {
                if ( battleStartInfo.UserBattleInfo != null )
                {
                    return false;
                }
            }
            else
            {
                if ( battleStartInfo.UserBattleInfo == null )
                {
                    return false;
                }
                if ( UserBattleInfo.EqualsValue( battleStartInfo.UserBattleInfo ) == false )
                {
                    return false;
                }
            }
            if ( AutoLockInAt != battleStartInfo.AutoLockInAt )
            {
                return false;
            }
            return true;
        }
        public class BattleStartInfoEqualityComparer : System.Collections.Generic.EqualityComparer<BattleStartInfo>
        {
            /// <summary>
            /// Both arguments must be non-null, since v1 is dereferenced and EqualsValue reads the
            /// other object's fields unchecked.
            /// </summary>
            public override bool Equals( BattleStartInfo v1, BattleStartInfo v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the room id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( BattleStartInfo battleStartInfo )
            {
                // Objects that differ only in other fields share a hash. Equals separates them,
                // and equal objects always share a RoomId, so they always hash alike.
                return battleStartInfo.RoomId;
            }
        }
    }
}
